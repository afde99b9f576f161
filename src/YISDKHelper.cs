/*
 * Declares YISDKHelper in the Garvibex namespace as a class with no members.
 */
using PelviRio;
using SimpleJson;
using UnityEngine;
using MelneVio.PlatForm;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Garvibex
{
    public class YISDKHelper
    {
	}
}
