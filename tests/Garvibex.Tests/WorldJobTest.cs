using System;
using System.IO;
using System.Threading;
using Garvibex.UI;
using PelviRio;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Garvibex.Tests
{
    // The job tests that start as a returning guest in the World: their start and what they read.
    public abstract class WorldJobTest : IDisposable
    {
        protected readonly string m_Dir = Path.Combine(Path.GetTempPath(), "garvibex-world-" + Guid.NewGuid().ToString("N"));

        // Requests still out (to the closed port) end here: the network manager outlives the test.
        public void Dispose()
        {
            System.Collections.IList pending = (System.Collections.IList)typeof(PelviRio.NetworkManager)
                .GetField("m_InProgramHttp", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .GetValue(PelviRio.NetworkManager.Instance);
            for (int i = 0; i < 500 && pending.Count > 0; i++)
            {
                Engine.RunFrames(1);
                Thread.Sleep(2);
            }
            Engine.Reset();
            Directory.Delete(m_Dir, true);
        }

        protected static UserDataManager User
        {
            get { return UserDataManager.Instance; }
        }

        protected static GameUIManager UI
        {
            get { return GameUIManager.Instance; }
        }

        // Guest start from the start scene into the World (no server answers: port 9); the
        // server's clock as its reply would set it.
        protected WorldMainPanel World()
        {
            Engine.Reset();
            Environment.SetEnvironmentVariable("GARVIBEX_SERVER_URL", "http://127.0.0.1:9/");
            Engine.PersistentDataPath = m_Dir;
            Engine.LoadScene(Engine.StartScene);
            for (int i = 0; i < 3000 && !GameManager.Instance.InitOk; i++)
            {
                Engine.RunFrames(1);
                Thread.Sleep(1);
            }
            Engine.RunFrames(60);
            // A player past the demo level (the first start's tutorial) goes straight to the map.
            User.UserInfoData.CompleteTutorial((int)TutorialType.StartGame);
            Engine.Find("Scene0Manager").GetComponent<Scene0Manager>().GuestLoginButtonClick();
            for (int i = 0; i < 600 && Engine.Find("WorldMain/WorldMainPanel") == null; i++)
            {
                Engine.RunFrames(1);
            }
            Engine.RunFrames(10);
            TimeManager.Instance.SetServerTime(TimeManager.Instance.GetTimeNowStamp());
            return Engine.Find("WorldMain/WorldMainPanel").GetComponent<WorldMainPanel>();
        }

        // What is on screen once open and close animations are over.
        protected static T Shown<T>() where T : Object
        {
            Engine.RunFrames(20);
            return Object.FindObjectOfType<T>();
        }

        protected static string Text(Component panel, string child)
        {
            return panel.transform.Find(child).GetComponent<Text>().text;
        }
    }
}
