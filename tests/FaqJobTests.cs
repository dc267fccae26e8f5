/*
 * Checks the FAQ accordion on both screen shapes. The theory runs once per resolution and opener:
 * it opens More, then the FAQ, reads every QuestItem under Quest_Table and clicks the items
 * directly. An answer's state is read as the y scale of its Scale_Tween, 1 for open and 0 for
 * closed.
 */
using System.Linq;
using UIFrameWork;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The FAQ accordion, opened from More: its Faq_Button on 16:9, its Faq_Toggle on 4:3 (a pane beside More).
    public class FaqJobTests : MoreWindowsTest
    {
        [Theory]
        [InlineData(1920, 1080, "Faq_Button")]
        [InlineData(2048, 1536, "Faq_Toggle")]
        public void FaqOpensFromMoreListsTheQuestionsAndOpensOneAnswerAtATime(int width, int height, string opener)
        {
            StartLoggedIn(width, height);
            WindowManager.Instance.CreatWindow(WindowID.WindowID_More);
            Player.Do("wait");
            Player.Do("click " + opener);
            Player.Do("wait");
            QuestItem[] items = Player.Find("Quest_Table").GetComponentsInChildren<QuestItem>();
            // The two questions appear in this order.
            Assert.Equal(new[] { "如何铺贴地面？", "如何生成全景图？" }, items.Select(i => i.transform.Find("Title_Label").GetComponent<UILabel>().text));
            float Answer(int i) { return items[i].transform.Find("Scale_Tween").localScale.y; }

            // Both items carry the same name: each is clicked as the player's "click" does.
            Click(items[0]);
            Assert.Equal((1f, 0f), (Answer(0), Answer(1)));
            Click(items[1]);
            // Opening the second answer closes the first.
            Assert.Equal((0f, 1f), (Answer(0), Answer(1)));
            Click(items[1]);
            // Clicking the open item again closes it, leaving none open.
            Assert.Equal((0f, 0f), (Answer(0), Answer(1)));

            // On 16:9 the FAQ is its own window, left through Back. On 4:3 it is a pane, left by
            // choosing another toggle.
            Player.Do(opener == "Faq_Button" ? "click Window_Faq/Back_Button" : "click Calculator_Toggle");
            Assert.True(Shown("Window_More"));
            Assert.False(Shown("Window_Faq"));
        }

        void Click(QuestItem item)
        {
            // The click goes to the object itself, then one frame lets it run and 0.4 s lets the
            // tween finish.
            UICamera.Click(item.gameObject);
            Player.Frames(1);
            Player.Do("wait 0.4");
        }
    }
}
