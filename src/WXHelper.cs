/*
 * Declares WXHelper in the Garvibex namespace as a class with no members.
 */
using UnityEngine;
using MelneVio.PlatForm;


namespace Garvibex
{
    public class WXHelper 
    {
}
}
