/*
 * Runs one tutorial on the bare UI root from UITests.StartUI and follows it frame by frame. The
 * test checks that its first plot line shows with the tip visible. It then checks that a tap and
 * the timed wait step end it exactly once, that the end is raised as an event and saved as
 * complete, and that the plot manager is gone a frame later.
 */
using UnityEngine;
using UnityEngine.Host;
using Garvibex;
using Garvibex.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Garvibex.Tests
{
    public class PlotTests
    {
        [Fact]
        public void TutorialPlotRunsItsStepsThenEndsAndIsSaved()
        {
            GameUIManager ui = UITests.StartUI();
            int ended = 0;
            int endEvents = 0;
            // Counts only end events whose ID is 171001, so an end raised for any other tutorial
            // on the same handler leaves the tally at zero.
            EventSystem.Instance.TutorialEndHandler += (sender, arg) => endEvents += arg.ID == 171001 ? 1 : 0;
            ui.StartTutorial(TutorialDataManager.Instance.GetData(171001), () => ended++);
            Assert.True(ui.InTutorial);

            Engine.RunFrames(30);
            UIDialogueUnit dialogue = Object.FindObjectOfType<UIDialogueUnit>();
            Assert.Equal(TutorialPlotDataManager.Instance.GetData(17100101).PlotString, dialogue.Content.text);
            Assert.True(dialogue.Tip.gameObject.activeSelf);
            Assert.Equal(0, ended);

            // The button moves on to the wait step, which ends after its one second.
            dialogue.OnButtonPress();
            // The two 20-frame runs bracket the wait: not ended after 20 frames past the tap,
            // ended after 40.
            Engine.RunFrames(20);
            Assert.Equal(0, ended);
            Engine.RunFrames(20);
            Assert.Equal(1, ended);
            Assert.Equal(1, endEvents);
            Assert.False(ui.InTutorial);
            Assert.True(UserDataManager.Instance.UserInfoData.IsTutorialComplete(TutorialType.Hummer));
            Engine.RunFrames(1);
            Assert.Null(Object.FindObjectOfType<PlotManager>());
        }
    }
}
