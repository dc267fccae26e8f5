/*
 * Shows the paving categories and paving types for a product and applies the chosen paving through
 * WindowMain. Setting Product starts InsWindow, which fetches the product's categories and then
 * the types of the first category. With exactly one category that has one type, that type is
 * applied directly and no lists are built. Otherwise the grids are filled and the first type is
 * applied. Toggle clicks clear the previous selection and then either reload types for a category
 * or apply a type, while the panel opens and closes through three tweens.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using UIFrameWork;
using com.sytelor;

public class WindowPaveCategories : UIFrameWork.BaseWindow 
{
    public static WindowPaveCategories   Instance;

    private TweenAlpha                   _blackTween        = null;
    private TweenAlpha                   _alphTween         = null;
    private TweenPosition                _posTween          = null;
    private WindowWidget                 _blackButton       = null;
    private WindowWidget                 _closeButton       = null;
    private Transform                    _categoriesTrans   = null;
    private Transform                    _pavemethodTrans   = null;
    private SpringPanel                  _pavemethodSpring  = null;
    
    private GoodsCommonItemModel         _product           = null;
    /// <summary>
    /// The currently selected toggles, kept so that a click can clear the previous selection.
    /// </summary>
    private PaveCategoriesToggle         _currentCategory   = null;
    private PaveToggle                   _currentPave       = null;

    /// <summary>
    /// Assigning a product starts the asynchronous load at once. It relies on the widgets that
    /// InitWindowOnAwake has already found.
    /// </summary>
    public GoodsCommonItemModel          Product            { get { return _product; }           set { _product = value; InsWindow(); } }

    protected override void SetWindowID()
    {
        ID                               = WindowID.WindowID_PaveCategories;
    }
    
    protected override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        Type                             = WindowType.Normal;
        InitWidgets();
        Instance                         = this;

        // Logout closes this window. OnDestroy removes the handler again.
        ModelManager.onLogoutEvent += OnCloseWindow;
    }
    
    private void InitWidgets()
    {
        _blackTween                      = GameUtility.FindChild(transform, "Black_Button").GetComponent<TweenAlpha>();
        _alphTween                       = GameUtility.FindChild(transform, "PaveCategories_Bg").GetComponent<TweenAlpha>();
        _posTween                        = GameUtility.FindChild(transform, "PaveCategories_Bg").GetComponent<TweenPosition>(); 
        
        _blackButton                     = GetWidget("Black_Button");
        if (_blackButton != null)
        {
            _blackButton.OnMouseClick    = OnBlackButtonClick;
        }
        
        _closeButton                     = GetWidget("Close_Button");
        if (_closeButton != null)
        {
            _closeButton.OnMouseClick    = OnCloseButtonClick;
        }

        _categoriesTrans                 = GameUtility.FindChild(transform, "Categories_Grid").transform;
        _pavemethodTrans                 = GameUtility.FindChild(transform, "Pavemethods_Grid").transform;
        // The spring panel is found among the type grid's parents. InsPavemethods uses it to move
        // the list after refilling.
        _pavemethodSpring                = _pavemethodTrans.GetComponentInParent<SpringPanel>();
    }

    /// <summary>
    /// Plays the backdrop fade, panel fade and panel slide together; false plays all three in
    /// reverse.
    /// </summary>
    public void SwitchTweeners(bool isForward)
    {
        if (isForward)
        {
            _blackTween.PlayForward();
            _alphTween.PlayForward();
            _posTween.PlayForward();
        }
        else
        {
            _blackTween.PlayReverse();
            _alphTween.PlayReverse();
            _posTween.PlayReverse();
        }
    }

    void OnBlackButtonClick(WindowWidget eventObj)
    {
        // The backdrop and the close button only reverse the tweens; neither one closes the
        // window.
        SwitchTweeners(false);
    }

    void OnCloseButtonClick(WindowWidget eventObj)
    {
        SwitchTweeners(false);
    }

    void InsWindow()
    {
        ModelManager.GetPavingCategory(_product, 
                                       (categories) =>
        {
            // With a null or empty category list nothing is built and no paving is applied.
            if (categories != null && categories.Count > 0)
            {
                if (categories.Count == 1)
                {
                    ModelManager.GetPavingTypes(categories[0], (pavemethods) =>
                    {
                        if (pavemethods == null || pavemethods.Count <= 0)
                        {
                            return;
                        }
                        // One category with one type: that type is applied with false as the last
                        // SetCurPave argument, and no grid is built.
                        if (pavemethods.Count == 1)
                        {
                            pavemethods[0].GetThumbnail((tex) =>
                            {
                                WindowMain.Instance.SetCurPave(tex, pavemethods[0], false);
                            });
                        }
                        else
                        {
                            // With several types the category grid is built even for a single
                            // category. The type grid waits for the first thumbnail.
                            InsCategories(categories);
                            pavemethods[0].GetThumbnail((tex) =>
                            {
                                WindowMain.Instance.SetCurPave(tex, pavemethods[0], true);
                                InsPavemethods(pavemethods);
                            });
                        }
                        
                    });
                }
                else
                {
                    // With several categories the category grid is built at once, before the first
                    // category's types arrive. An empty type list leaves only that grid.
                    InsCategories(categories);
                    ModelManager.GetPavingTypes(categories[0], (pavemethods) =>
                    {
                        if (pavemethods == null || pavemethods.Count <= 0)
                        {
                            return;
                        }
                        // The first type is applied before its grid exists. The grid is built only
                        // after that thumbnail has loaded.
                        pavemethods[0].GetThumbnail((tex) =>
                        {
                            WindowMain.Instance.SetCurPave(tex, pavemethods[0], true);
                            InsPavemethods(pavemethods);

                        });

                    });
                }
            }
        });
    }

    private void InsCategories(List<PavingCategoryItemModel> categories)
    {
        
        // 加载category资源
        string url                                = WindowResourceDefine.ItemDir + WindowResourceDefine.itemPath[ItemID.ItemID_PaveCategoriesToggle];
        GameObject category                       = Resources.Load<GameObject>(url);

        // 初始化categories列表
        int count                                = categories.Count;
        GameUtility.InstantiatePrefabList(count, _categoriesTrans, category,
        (GameObject obj, int index) =>
        {
            // 分类toggles
            PaveCategoriesToggle categoryToggle  = obj.GetComponent<PaveCategoriesToggle>();
            categoryToggle.Category              = categories[index];
            categoryToggle.OnMouseClick          = OnCategoryToggleClick;
            // The first category starts selected and is remembered. The others are cleared only if
            // they were set.
            if (index == 0)
            {
                categoryToggle.Value             = true;
                _currentCategory                 = categoryToggle;
            }
            else if (categoryToggle.Value)
            {
                categoryToggle.Value             = false;
            }

        },
        null);
        // 刷新列表
        _categoriesTrans.GetComponent<UIGrid>().repositionNow  = true;
    }

    private void InsPavemethods(List<PavingTypeItemModel> pavemethods)
    {
        // 加载pavemethod资源
        string url                                = WindowResourceDefine.ItemDir + WindowResourceDefine.itemPath[ItemID.ItemID_PaveToggle];
        GameObject pavemethod                     = Resources.Load<GameObject>(url);

        // 初始化pavemethods列表
        int count                                 = pavemethods.Count;
        GameUtility.InstantiatePrefabList(count, _pavemethodTrans, pavemethod,
        (GameObject obj, int index) =>
        {
            PaveToggle paveToggle                 = obj.GetComponent<PaveToggle>();
            // A toggle still marked selected is cleared, so after a refill no type shows as
            // selected and _currentPave is left unchanged.
            if (paveToggle.Value)
            {
                paveToggle.Value = false; 
            }
            paveToggle.Pave                       = pavemethods[index];
            paveToggle.OnMouseClick               = OnPaveToggleClick;

        },
        null);
        // 刷新列表
        _pavemethodTrans.GetComponent<UIGrid>().repositionNow  = true;
        // After repositioning, the spring panel moves the list to y -120.
        _pavemethodSpring.target                               = new Vector3(0, -120, 0);
        _pavemethodSpring.enabled = true;
    }

    void OnCategoryToggleClick(PaveCategoriesToggle eventObj)
    {
        // The previous category is cleared before the new one is stored. A category with no types
        // leaves the old type grid in place.
        if (_currentCategory != null && _currentCategory != eventObj)
        {
            _currentCategory.Value = false;
        }
        _currentCategory = eventObj;
        ModelManager.GetPavingTypes(eventObj.Category, (pavemethods) =>
        {
            if (pavemethods == null || pavemethods.Count <= 0)
            {
                return;
            }
            InsPavemethods(pavemethods);
        });
    }

    void OnPaveToggleClick(PaveToggle eventObj)
    {
        // Only one type stays selected; the clicked toggle has already set itself active. The type
        // is applied once its thumbnail loads.
        if (_currentPave != null && _currentPave != eventObj)
        {
            _currentPave.Value = false;
        }
        _currentPave = eventObj;
        eventObj.Pave.GetThumbnail((tex) =>
        {
            WindowMain.Instance.SetCurPave(tex, eventObj.Pave, true);  
        });        
    }

    void OnCloseWindow()
    {
        Singleton<WindowManager>.Instance.CloseWindow(ID);
    }

    void OnDestroy()
    {
        // Removes the handler added in InitWindowOnAwake.
        ModelManager.onLogoutEvent -= OnCloseWindow;
    }
}
