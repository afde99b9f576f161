/*
 * Declares ScreenUtility in the Garvibex namespace as a class with no members.
 */
using UnityEngine;
using PelviRio;

namespace Garvibex
{
    public class ScreenUtility
    {

    }

}
