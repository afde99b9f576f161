/*
 * Exercises the framework singletons one by one against the host engine: scene loading through the
 * Loading scene, the delayed-callback timer and its cancel by id, the object pool, panel show and
 * hide with their events, the world camera that full-screen panels toggle, and the server-clock
 * offset. Each test calls Engine.Reset before it touches any singleton, and Engine.RunFrames moves
 * engine time forward so deferred work can happen. The tests that load scenes call
 * GameDataManager.Init and UserDataManager.Init, then load the scene, then call LevelManager.Init.
 */
using UnityEngine;
using UnityEngine.Host;
using PelviRio;
using Garvibex;
using Garvibex.UI;
using Xunit;

namespace Garvibex.Tests
{
    public class FrameworkTests
    {
        [Fact]
        public void LoadLevelWorldPassesThroughLoadingSceneToWorld()
        {
            Engine.Reset();
            GameDataManager.Instance.Init();
            UserDataManager.Instance.Init();
            // Starting from FBMain makes it the scene that ChangeSceneHandler later reports as
            // From when loading begins.
            Engine.LoadScene("FBMain");
            LevelManager.Instance.Init();
            Level left = Level.None;
            EventSystem.Instance.ChangeSceneHandler += (sender, arg) => left = arg.From;
            int called = 0;

            // Two frames in, the load is only half done: the engine sits in the Loading scene with
            // a LoadingMain present, LoadingLevel names the target, and the completion callback
            // has not run yet.
            LevelManager.Instance.LoadLevel(Level.World, () => called++);
            Engine.RunFrames(2);
            Assert.Equal("Loading", Engine.Scene);
            Assert.Equal(Level.FBMain, left);
            Assert.Equal(Level.World, LevelManager.Instance.LoadingLevel);
            Assert.NotNull(Object.FindObjectOfType(typeof(LoadingMain)));
            Assert.Equal(0, called);

            // After 120 more frames World is current, the callback has run exactly once and
            // LoadingMain is gone.
            Engine.RunFrames(120);
            Assert.Equal("World", Engine.Scene);
            Assert.Equal(Level.World, LevelManager.Instance.CurrentLevel);
            Assert.Equal(1, called);
            Assert.Null(Object.FindObjectOfType(typeof(LoadingMain)));
        }

        [Fact]
        public void UnityTimerFiresOnceAfterItsDelay()
        {
            Engine.Reset();
            int fired = 0;
            // The count is still 0 after 12 frames and 1 by frame 18, so the 0.5 s delay must fall
            // between those two amounts of engine time; the last 30 frames check that the timer
            // does not repeat.
            UnityTimer.Instance.StartTimer(0.5f, () => fired++);
            Engine.RunFrames(12);
            Assert.Equal(0, fired);
            Engine.RunFrames(6);
            Assert.Equal(1, fired);
            Engine.RunFrames(30);
            Assert.Equal(1, fired);
        }

        [Fact]
        public void UnityTimerStopCancelsTheTimerItNames()
        {
            Engine.Reset();
            int first = 0;
            int second = 0;
            // StartTimerInPID returns an id, and stopping that id cancels only the first timer;
            // the second one, with the same 0.2 s delay, still fires within 15 frames.
            int pid = UnityTimer.Instance.StartTimerInPID(0.2f, () => first++);
            UnityTimer.Instance.StartTimerInPID(0.2f, () => second++);
            UnityTimer.Instance.Stop(pid);
            Engine.RunFrames(15);
            Assert.Equal(0, first);
            Assert.Equal(1, second);
        }

        [Fact]
        public void PoolHandsBackAReleasedObject()
        {
            Engine.Reset();
            GameObject boss = new GameObject("PoolBoss");
            boss.AddComponent<PoolBoss>();
            // Pool.Init is given a GameObject that already carries PoolBoss.
            Pool.Init(boss);
            Transform first = Pool.Spawn("FX_Star", Vector3.zero, Quaternion.identity);
            Assert.True(Pool.Despawn(first));
            Assert.False(first.gameObject.activeSelf);

            // A spawn of the same name after a despawn hands back the very same Transform, active
            // again, and despawning an object the pool never made returns false.
            Transform second = Pool.Spawn("FX_Star", Vector3.one, Quaternion.identity);
            Assert.Same(first, second);
            Assert.True(second.gameObject.activeSelf);
            Assert.False(Pool.Despawn(new GameObject("NotPooled").transform));
        }

        [Fact]
        public void PanelOpensAndClosesThroughItsVirtualMembers()
        {
            Engine.Reset();
            int shown = 0;
            int hidden = 0;
            // Only SignDesPanel events are counted, split by isShow, so events from other panels
            // cannot change the totals.
            EventSystem.Instance.PanelShowedHandler += (sender, arg) =>
            {
                if (arg.type == UIPanelType.SignDesPanel)
                {
                    if (arg.isShow)
                    {
                        shown++;
                    }
                    else
                    {
                        hidden++;
                    }
                }
            };
            UIPanelBase panel = AssetManager.Instance.LoadUIScript<UIPanelBase>("SignDesPanel", null);
            Assert.IsType<SignDesPanel>(panel);
            int closed = 0;
            panel.SetCloseCallBack(() => closed++);

            // The mask is active at once, but the show event is only counted after frames have
            // run.
            panel.ShowPanel(UIPanelType.SignDesPanel, true, true);
            Assert.True(panel.IsPanelShow);
            Assert.True(panel.m_Mask.activeSelf);
            Engine.RunFrames(15);
            Assert.Equal(1, shown);

            // The exit button clears IsPanelShow straight away; deactivation, the hide event and
            // the close callback all follow within the next 15 frames.
            panel.OnExitButtonClick();
            Assert.False(panel.IsPanelShow);
            Engine.RunFrames(15);
            Assert.False(panel.gameObject.activeSelf);
            Assert.Equal(1, hidden);
            Assert.Equal(1, closed);
        }

        [Fact]
        public void FullScreenPanelHidesTheWorldUntilItCloses()
        {
            Engine.Reset();
            GameDataManager.Instance.Init();
            UserDataManager.Instance.Init();
            Engine.LoadScene("World");
            LevelManager.Instance.Init();
            Engine.RunFrames(5);
            string camera = string.Empty;
            EventSystem.Instance.HideWorldCameraHandler += (sender, arg) => camera += arg.isHide ? "hide " : "show ";
            // WorldMain is opened before the panel under test, so the camera log records only what
            // ActivePanel causes.
            AssetManager.Instance.LoadUIScript<UIPanelBase>("WorldMainPanel", null).ShowPanelDirect(UIPanelType.WorldMain);
            UIPanelBase panel = AssetManager.Instance.LoadUIScript<UIPanelBase>("ActivePanel", null);

            panel.ShowPanelDirect(UIPanelType.ActivePanel, false);
            Engine.RunFrames(20);
            Assert.Equal("hide ", camera);
            Assert.True(GameUIManager.Instance.InOpenPanel[UIPanelType.ActivePanel]);

            // Closing adds exactly one show, so open and close come in pairs, and InOpenPanel
            // tracks the panel by its type.
            panel.ClosePanelDirect(true);
            Engine.RunFrames(20);
            Assert.Equal("hide show ", camera);
            Assert.False(GameUIManager.Instance.InOpenPanel[UIPanelType.ActivePanel]);
            Assert.False(panel.gameObject.activeSelf);
        }

        [Fact]
        public void TimeManagerFollowsTheServerClockAndTheDebugShift()
        {
            Engine.Reset();
            TimeManager clock = TimeManager.Instance;
            Assert.False(clock.HadServerTime());
            // DebugTime 3600 added to server time 1700000000 gives 1700003600; the range allows up
            // to two seconds between setting the clock and reading it.
            clock.SetServerTime(1700000000);
            clock.DebugTime = 3600;
            Assert.True(clock.HadServerTime());
            long now = clock.GetTimeNowStamp();
            Assert.InRange(now, 1700003600, 1700003602);
        }
    }
}
