/*
 * Declares YSDKHelper in the Garvibex namespace as a class with no members.
 */
using PelviRio;
using MelneVio.PlatForm;
using UnityEngine;

namespace Garvibex
{
    public class YSDKHelper 
    {
	}
}
