/*
 * Shows FAQ entries as expandable items. WindowFaq fetches the FAQ list, creates one QuestItem
 * prefab per entry, then repositions the table and, on narrow screens, springs the scroll view
 * back to zero. Clicks behave like an accordion: the same item toggles, and another item collapses
 * the open one first, so at most one stays expanded. Setting a QuestItem's Value plays its title,
 * arrow and content tweens forward to expand or in reverse to collapse.
 */
using System;
using System.Collections.Generic;
using UIFrameWork;
using com.sytelor;
using UnityEngine;



public class QuestItem : MonoBehaviour
{
    private UILabel _titleLabel;
    private UILabel _contentLabel;
    private TweenPosition _titleTween;
    private TweenScale _iconTween;
    private TweenScale _contentTween;
    /// <summary>
    /// Position in the list; OnQuestClick compares it to tell a repeat click from a click on
    /// another item.
    /// </summary>
    public int Index { set; get; }

    private bool _value;
    private FAQItemModel _faq;

    /// <summary>
    /// Setting Value always plays the tweens, even when the value does not change.
    /// </summary>
    public bool Value
    {
        get { return _value; }
        set
        {
            _value = value;
            PlayTween(value);
        }
    }
    public void SetItem(FAQItemModel quest, int index)
    {
        if (_titleLabel != null)
        {
            _titleLabel.text = quest.title;
        }
        if (_contentLabel != null)
        {
            _contentLabel.text = quest.content;
        }
        Index = index;
    }

    void Awake()
    {
        // Awake caches the child labels and tweens, so SetItem can fill the labels right after the
        // prefab is created.
        _titleLabel = GameUtility.FindChild(transform, "Title_Label").GetComponent<UILabel>();
        _contentLabel = GameUtility.FindChild(transform, "Content_Label").GetComponent<UILabel>();
        _titleTween = _titleLabel.GetComponent<TweenPosition>();
        _iconTween = GameUtility.FindChild(transform, "Arrow_Sprite").GetComponent<TweenScale>();
        _contentTween = GameUtility.FindChild(transform, "Scale_Tween").GetComponent<TweenScale>();
    }

    private void PlayTween(bool isForword)
    {
        if (isForword)
        {
            _titleTween.PlayForward();
            _iconTween.PlayForward();
            _contentTween.PlayForward();
        }
        else
        {
            _titleTween.PlayReverse();
            _iconTween.PlayReverse();
            _contentTween.PlayReverse();
        }
    }
}


public class WindowFaq : BaseWindow
{
    private WindowWidget _backButton;
    private Transform _questParent;
    private QuestItem _currentQuest;
    private UIScrollView _questScrollView;
    private SpringPanel _springPanel;
    [SerializeField]
    private GameObject _faqPrefab;

    protected override void SetWindowID()
    {
        ID = WindowID.WindowID_Faq;
    }

    protected override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        this.Type = WindowType.Normal;
        _backButton = GetWidget("Back_Button");
        if (_backButton != null)
        {
            _backButton.OnMouseClick = OnBackButtonClick;
        }

        _questScrollView = GameUtility.FindChild(transform, "Question_ScrollView").GetComponent<UIScrollView>();
        // The spring panel is fetched only on narrow screens, the only case where RestScrollView
        // runs.
        if (!ResolutionUtility.IsWideScreen)
        {
            _springPanel = _questScrollView.GetComponent<SpringPanel>();
        }
        // On mobile, dragging past the edge springs back; elsewhere drag keeps momentum only.
        if (Application.isMobilePlatform)
        {
            _questScrollView.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;
        }
        else
        {
            _questScrollView.dragEffect = UIScrollView.DragEffect.Momentum;
        }
        _questParent = GameUtility.FindChild(transform, "Quest_Table").transform;
    }

    void Start()
    {
        if (ResolutionUtility.IsWideScreen)
        {
            ModelManager.onLogoutEvent += OnCloseWindow;
        }
        // The list is built only when the result's Key reports success; otherwise the window stays
        // empty.
        ModelInfo.GetFAQ(faqKV =>
        {
            if (faqKV.Key)
            {
                InstantiateQuestList(faqKV.Value.list);
            }
        });
    }

    private void InstantiateQuestList(List<FAQItemModel> questList)
    {
        // The per-item callback fills each item and sets its click handler; the second callback
        // runs CompleteAction once all items are created.
        GameUtility.InstantiatePrefabList(questList.Count, _questParent, _faqPrefab, (go, index) =>
        {
            QuestItem quest = go.GetComponent<QuestItem>();
            quest.SetItem(questList[index], index);
            UIEventListener.Get(go).onClick = OnQuestClick;
        },
            () =>
            {
                CompleteAction();
            });
    }

    private void CompleteAction()
    {
        // The table re-lays out its rows once they exist.
        _questParent.GetComponent<UITable>().repositionNow = true;
        if (ResolutionUtility.IsWideScreen) { return; }
        // RestScrollView is invoked by its name as a string after 0.3 seconds, so renaming that
        // method would quietly stop the reset.
        Invoke("RestScrollView", 0.3f);
    }
    private void RestScrollView()
    {
        // Enables the spring so the scroll panel moves to position zero.
        _springPanel.target = new Vector3(0, 0, 0);
        _springPanel.enabled = true;
    }

    void OnCloseWindow()
    {
        Singleton<WindowManager>.Instance.CloseWindow(this.ID);
    }

    void OnDestroy()
    {
        ModelManager.onLogoutEvent -= OnCloseWindow;

    }

    private void OnQuestClick(GameObject go)
    {

        QuestItem quest = go.GetComponent<QuestItem>();
        // Same item: toggle it. Another item: collapse the current one, expand the new one and
        // remember it. No current item: expand and remember.
        if (_currentQuest != null)
        {
            if (_currentQuest.Index == quest.Index)
            {
                if (_currentQuest.Value)
                {
                    _currentQuest.Value = false;
                }
                else
                {
                    _currentQuest.Value = true;
                }
            }
            else
            {
                _currentQuest.Value = false;
                quest.Value = true;
                _currentQuest = quest;
            }

        }
        else
        {
            quest.Value = true;
            _currentQuest = quest;
        }
    }


    private void OnBackButtonClick(WindowWidget eventObj)
    {
        // Goes back by recreating the more window and then closing this one.
        Singleton<WindowManager>.Instance.CreatWindow(WindowID.WindowID_More);
        Singleton<WindowManager>.Instance.CloseWindow(WindowID.WindowID_Faq);
    }
}
