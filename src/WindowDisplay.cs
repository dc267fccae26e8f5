/*
 * Shows the current product's case images as a row of posters with one indicator point per image.
 * Start subscribes to logout, finds the widgets, takes the product from WindowProduct and loads
 * the images. A single image gets one poster and no points. With several images, a poster is
 * created as each image arrives, and the highlighted point follows whichever poster the
 * center-on-child component centres.
 */
using UnityEngine;
using com.sytelor;
using System.Collections.Generic;
using UIFrameWork;
using System;

public class WindowDisplay : BaseWindow
{
    private GoodsCommonItemModel _good;
    private WindowWidget _closeButton;
    private GameObject _posterParent;
    private GameObject _pointParent;
    private UICenterOnChild _centerOnChild;
    [SerializeField]
    private GameObject _imagePrefab;
    private GameObject _pointPrefab;
    private int _startIndex;
    private int _curIndex;
    /// <summary>
    /// Counts posters created so far and names each new poster with that count, so poster names
    /// follow the order in which images arrive.
    /// </summary>
    private int _index;
    public Color32 ActivateColor;
    public Color32 InactiveColor;
    private List<UISprite> _points = new List<UISprite>();
    private UISprite point;
    protected override void SetWindowID()
    {
        ID = WindowID.WindowID_Display;
    }

    protected override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        Type = WindowType.Normal;
    }

    private void Start()
    {
        // The logout subscription closes this window and is removed in OnDestroy.
        ModelManager.onLogoutEvent += OnCloseWindow;
        InitWidget();
        _good = WindowProduct.Instance.Product;
        LoadOriginalImage();
    }
    private void InitWidget()
    {
        _closeButton = GetWidget("Close_Button");
        if (_closeButton != null)
        {
            _closeButton.OnMouseClick = OnCloseButtonClick;
        }
        _posterParent = GameUtility.FindChild(transform, "Poster_Parent");
        _pointParent = GameUtility.FindChild(transform, "Points_Panel");
        _centerOnChild = _posterParent.GetComponent<UICenterOnChild>();
    }
    private void LoadOriginalImage()
    {
        if (_good.case_list != null)
        {
            int count = _good.case_list.Count;
            // With one image, no points and no centering handler are set up.
            if (count == 1)
            {
                _good.GetCaseImage(_good.case_list[0], image =>
                {
                    UITexture posterImage = GameUtility.CreatItem(_posterParent, _imagePrefab).GetComponent<UITexture>();
                    posterImage.mainTexture = image;
                });
            }
            else if(count > 1)
            {
                for (int i = 0; i < count; i++)
                {
                    _good.GetCaseImage(_good.case_list[i], image =>
                    {
                        UITexture posterImage = GameUtility.CreatItem(_posterParent, _imagePrefab).GetComponent<UITexture>();
                        posterImage.mainTexture = image;
                        posterImage.name = _index.ToString();
                        _index++;
                        // The grid is repositioned after each arrival so late images line up in
                        // the row.
                        _posterParent.GetComponent<UIGrid>().repositionNow = true;
                    });
                }

                if (_centerOnChild != null)
                {
                    _centerOnChild.onCenter += delegate (GameObject obj) { OnCenterFinish(); };
                }
                InitPoints();
            }
        }
    }

    /// <summary>
    /// Reads the poster's index back from its name, so every poster name must be a number below the
    /// point count. The old point is reset before the new one is coloured.
    /// </summary>
    private void OnCenterFinish()
    {
        _points[_curIndex].color = InactiveColor;
        _curIndex = int.Parse(_centerOnChild.centeredObject.name);
        _points[_curIndex].color = ActivateColor;
    }

    private void InitPoints()
    {
        string pointPath = WindowResourceDefine.ItemDir + WindowResourceDefine.itemPath[ItemID.ItemID_Point];
        GameObject pointPrefab = Resources.Load<GameObject>(pointPath);
        int count = _good.case_list.Count;
        // Points are spaced twice the prefab sprite's width apart.
        int pointSpacing = pointPrefab.GetComponent<UISprite>().width*2;

        for (int i = 0; i < count; i++)
        {
            // Both branches give the same offset, i minus (count-1)/2, times the spacing, which
            // centres the row. For example, 4 points with spacing 20 land at -30, -10, 10 and 30.
            if (count % 2 == 0)
            {
                point = GameUtility.CreatItem(_pointParent, pointPrefab, new Vector3((i-(count*0.5f-0.5f)) * pointSpacing, 0, 0), Vector3.one).GetComponent<UISprite>();
            }
            else
            {
                point = GameUtility.CreatItem(_pointParent, pointPrefab, new Vector3((i-(count-1)*0.5f) * pointSpacing, 0, 0), Vector3.one).GetComponent<UISprite>();
            }
            _points.Add(point);
            // Only the first point is set active here, and the rest keep the prefab's colour until
            // OnCenterFinish recolours them.
            if (i == 0) 
            {
                point.color = ActivateColor;
                _curIndex = 0;
            }
        }
    }
    private void OnCloseButtonClick(WindowWidget eventObj)
    {
        OnCloseWindow();
    }

    private void OnCloseWindow()
    {
        WindowManager.Instance.CloseWindow(ID);
    }

    void OnDestroy()
    {
        ModelManager.onLogoutEvent -= OnCloseWindow;
    }
}
