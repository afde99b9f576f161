using System;
using System.Threading;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.UI;

namespace Garvibex.Tests
{
    // What the job tests read off the running game, and the frames they wait for it.
    internal static class TestScreen
    {
        // Frames (and a little wall time, for server replies) until done, or false after the count.
        internal static bool RunUntil(Func<bool> done, int frames = 3000)
        {
            for (int i = 0; i < frames && !done(); i++)
            {
                Engine.RunFrames(1);
                Thread.Sleep(4);
            }
            return done();
        }

        internal static T Find<T>(string path) where T : Component
        {
            GameObject go = Engine.Find(path);
            return go == null ? null : go.GetComponent<T>();
        }

        internal static string TextOf(Component panel, string child)
        {
            return panel.transform.Find(child).GetComponent<Text>().text;
        }
    }
}
