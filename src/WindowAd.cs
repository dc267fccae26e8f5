/*
 * Advertisement window. It fills a set of poster slots with the store's poster textures and keeps
 * its panel invisible until every needed poster has arrived. It then shows itself and counts down
 * a skip timer, opening the Home window when the timer reaches zero or the timer button is
 * clicked. Poster loading is asynchronous, so ShowWindowAd is driven from the last load callback
 * rather than from Start. With more than one poster, a row of indicator dots is built and kept in
 * step with the carousel through UICenterOnChild.onCenter. A logout event closes the window.
 */
using com.sytelor;
using System;
using System.Collections;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WindowAd : BaseWindow
{
    [SerializeField]
    private UIPanel _windowPanel;
    [SerializeField]
    private int _advertisingTime = 5;
    private WindowWidget _timerButton;
    [SerializeField]
    private UILabel _timerLabel;
    [SerializeField]
    private GameObject _posterParent;
    [SerializeField]
    private GameObject _pointParent;
    [SerializeField]
    private UICenterOnChild _centerOnChild;
    [SerializeField]
    private GameObject _pointPrefab;
    private int _startIndex;
    private int _curIndex;
    /// <summary>
    /// Counts finished poster callbacks, and also picks the slot that each arriving texture goes
    /// into.
    /// </summary>
    private int _index;
    private UISprite _point;
    private string _skip;
    private string _miss;
    private List<UISprite> _points = new List<UISprite>();

    protected override void SetWindowID()
    {
        this.ID = WindowID.WindowID_Ad;
    }
    protected override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
    }
    private void Start()
    {
        ModelManager.onLogoutEvent += this.OnCloseWindow;
        // Invisible until the posters are in; ShowWindowAd or UnLoadBackScene later sets alpha to
        // 1.
        this._windowPanel.alpha = 0f;
        this._timerButton = this.GetWidget("Timer_Button");
        if (this._timerButton != null)
        {
            this._timerButton.OnMouseClick = this.OnTimerButtonClick;
        }
        // The label starts as the Skip prompt followed by the full number of seconds, for example
        // the prompt plus 5.
        this._timerLabel.text = Configuration.Prompts[PromptID.Skip] + this._advertisingTime;
        this.InsAds(Global.Store);
    }
    private void InsAds(StoreInfoResponseModel store)
    {
        int count = store.posters.Count;
        int childCount = this._posterParent.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            if (i < count)
            {
                // Textures are placed in arrival order through _index, not by i. Each slot is
                // renamed to its index so OnCenter can map the centred child back to a dot. When
                // the arrival count reaches min(posters, slots), for example min(3, 5) = 3, the
                // window is shown.
                store.GetPosters(store.posters[i], delegate (Texture2D poster)
                {
                    UITexture posterTexture = this._posterParent.transform.GetChild(this._index).GetComponent<UITexture>();
                    // A failed load falls back to Global.Thumbnail, so the slot still counts
                    // toward completion.
                    if (poster == null)
                    {
                        posterTexture.mainTexture = Global.Thumbnail;
                    }
                    else
                    {
                        posterTexture.mainTexture = poster;
                    }
                    posterTexture.name = this._index.ToString();
                    this._index++;
                    if (this._index == Mathf.Min(count, childCount))
                    {
                        this.ShowWindowAd();
                    }
                });
            }
            else
            {
                // Slots beyond the poster count are hidden, so the carousel only holds loaded ads.
                this._posterParent.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        if (count > 1)
        {
            if (this._centerOnChild != null)
            {
                this._centerOnChild.onCenter += delegate (GameObject obj)
                {
                    this.OnCenter();
                };
            }
            this.InitPoints(store);
        }
    }
    private void ShowWindowAd()
    {
        // Without auto-login, popups are closed and scene 3 is unloaded before the panel appears.
        // With auto-login, the panel shows, the countdown starts and the splash is removed at
        // once.
        if (!Global.AutoLogin)
        {
            PopupsManager.Close();
            CoroutineManager.Excute(this.UnLoadBackScene());
        }
        else
        {
            this._windowPanel.alpha = 1f;
            CoroutineManager.Excute(this.DoTimeDown());
            Global.DestorySplash();
        }
    }
    private void InitPoints(StoreInfoResponseModel store)
    {
        if (this._pointPrefab == null)
        {
            string path = WindowResourceDefine.ItemDir + WindowResourceDefine.itemPath[ItemID.ItemID_Point];
            this._pointPrefab = Resources.Load<GameObject>(path);
        }
        int count = Mathf.Min(store.posters.Count, this._posterParent.transform.childCount);
        // Dots are spaced two dot widths apart and centred on the parent's origin. With an even
        // count of 4, (i - 2 + 0.5) gives -1.5, -0.5, 0.5 and 1.5 spacings. With an odd count of
        // 3, (i - 1) gives -1, 0 and 1.
        int pointSpacing = this._pointPrefab.GetComponent<UISprite>().width * 2;
        for (int i = 0; i < count; i++)
        {
            if (count % 2 == 0)
            {
                this._point = GameUtility.CreatItem(this._pointParent, this._pointPrefab, new Vector3(((i - count / 2) + 0.5f) * pointSpacing, 0f, 0f), Vector3.one).GetComponent<UISprite>();
            }
            else
            {
                this._point = GameUtility.CreatItem(this._pointParent, this._pointPrefab, new Vector3((i - (count - 1) / 2) * pointSpacing, 0f, 0f), Vector3.one).GetComponent<UISprite>();
            }
            this._points.Add(this._point);
            if (i == 0)
            {
                // Only the first dot is highlighted here; the others keep the prefab's colour
                // until OnCenter greys a dot it leaves.
                this._point.color = new Color32(255, 119, 1, 255);
                this._curIndex = 0;
            }
        }
    }
    private void OnCenter()
    {
        this._points[this._curIndex].color = new Color32(209, 209, 209, 255);
        // Depends on InsAds having renamed each poster slot to its index. A name that is not a
        // number would make int.Parse throw.
        this._curIndex = int.Parse(this._centerOnChild.centeredObject.name);
        this._points[this._curIndex].color = new Color32(255, 119, 1, 255);
    }
    private void Update()
    {
        // Checked every frame, so the switch to Home happens on the first frame after the
        // countdown ends.
        if (this._advertisingTime <= 0)
        {
            this.GoToNextWindow();
        }
    }
    private void OnTimerButtonClick(WindowWidget eventObj)
    {
        CoroutineManager.Excute(this.DoTimeDown());
        this.GoToNextWindow();
    }
    private IEnumerator DoTimeDown()
    {
        // Ticks once per second and updates the label each time, so 5 reaches 0 after five
        // seconds.
        while (this._advertisingTime > 0)
        {
            yield return new WaitForSeconds(1f);
            this._advertisingTime--;
            this._timerLabel.text = Configuration.Prompts[PromptID.Skip] + this._advertisingTime.ToString();
        }
    }
    private void GoToNextWindow()
    {
        WindowManager.Instance.CreatWindow(WindowID.WindowID_Home);
        this.OnCloseWindow();
    }
    private IEnumerator UnLoadBackScene()
    {
        // The Login window is closed first. The code then waits on the scene-unload operation
        // before showing the panel, starting the countdown and removing the splash.
        WindowManager.Instance.CloseWindow(WindowID.WindowID_Login, null);
        AsyncOperation async = SceneManager.UnloadSceneAsync(3);
        yield return async;
        if (async.isDone)
        {
            this._windowPanel.alpha = 1f;
            CoroutineManager.Excute(this.DoTimeDown());
            Global.DestorySplash();
        }
    }

    private void OnCloseWindow()
    {
        WindowManager.Instance.CloseWindow(this.ID, null);
    }

    private void OnDestroy()
    {
        // onLogoutEvent is reached through the type name, so it is static. Without this line, a
        // destroyed window would still be called on logout.
        ModelManager.onLogoutEvent -= this.OnCloseWindow;
    }
}
