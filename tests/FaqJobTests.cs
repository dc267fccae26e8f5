using System.Linq;
using UIFrameWork;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The FAQ accordion. No code of the game opens WindowID_Faq, so the test opens it the way every window is opened.
    public class FaqJobTests : MoreWindowsTest
    {
        [Fact]
        public void FaqListsTheQuestionsAndOpensOneAnswerAtATime()
        {
            StartLoggedIn();
            WindowManager.Instance.CreatWindow(WindowID.WindowID_Faq);
            Player.Do("wait");
            QuestItem[] items = Player.Find("Quest_Table").GetComponentsInChildren<QuestItem>();
            Assert.Equal(new[] { "如何铺贴地面？", "如何生成全景图？" }, items.Select(i => i.transform.Find("Title_Label").GetComponent<UILabel>().text));
            float Answer(int i) { return items[i].transform.Find("Scale_Tween").localScale.y; }

            // Both items carry the same name: each is clicked as the player's "click" does.
            Click(items[0]);
            Assert.Equal((1f, 0f), (Answer(0), Answer(1)));
            Click(items[1]);
            Assert.Equal((0f, 1f), (Answer(0), Answer(1)));
            Click(items[1]);
            Assert.Equal((0f, 0f), (Answer(0), Answer(1)));

            Player.Do("click Window_Faq/Back_Button");
            Assert.True(Shown("Window_More"));
            Assert.False(Shown("Window_Faq"));
        }

        void Click(QuestItem item)
        {
            UICamera.Click(item.gameObject);
            Player.Frames(1);
            Player.Do("wait 0.4");
        }
    }
}
