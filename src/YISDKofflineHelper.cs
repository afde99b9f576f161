/*
 * Declares YISDKofflineHelper in the Garvibex namespace as a class with no members.
 */
using UnityEngine;

namespace Garvibex
{
    public class YISDKofflineHelper 
    {
	}
}
