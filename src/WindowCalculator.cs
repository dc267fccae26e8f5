/*
 * Drives a brick-count calculator with six inputs, which their Index values identify: 0 scene
 * length, 1 scene width, 2 tile length, 3 tile width, 4 wastage percent, 5 unit price. An
 * on-screen keypad types into the focused input, and Tab, the arrows and Enter move focus in a
 * loop. Every change runs OnChange, which cleans up the text, clamps wastage and recomputes the
 * brick count and total price. On wide screens a logout closes the window.
 */
using System;
using UnityEngine;
using UIFrameWork;
using com.sytelor;

public class WindowCalculator : BaseWindow
{
    private WindowWidget _backButton;

    private UIInputNoPopup[] _inputs;
    private UIInputNoPopup _sceneLengthInput;
    private UIInputNoPopup _sceneWidthInput;
    private UIInputNoPopup _tileLengthInput;
    private UIInputNoPopup _tileWidthInput;
    private UIInputNoPopup _wastageRateInput;
    private UIInputNoPopup _priceInput;
    private UILabel _brickAmountLabel;
    private UILabel _totalPriceLabel;

    private Transform _calculatorTrans;
    private WindowWidget[] _calculatorButtons;
    /// <summary>
    /// Upper bound for the wastage percent. At the default of 50 the divisor 1 - wastage never
    /// drops below 0.5.
    /// </summary>
    [SerializeField]
    private int _MaxWastageRate = 50;

    /// <summary>
    /// The input that keypad keys type into. It stays null until an input is clicked, and the
    /// keypad and keyboard navigation do nothing until then.
    /// </summary>
    private UIInputNoPopup _currentInput;
    protected override void SetWindowID()
    {
        ID = WindowID.WindowID_Calculator;
    }

    protected override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        this.Type = WindowType.Normal;
    }

    void Start()
    {
        if (ResolutionUtility.IsWideScreen)
        {
            ModelManager.onLogoutEvent += OnCloseWindow;
        }
        InitWidgets();
    }

    void InitWidgets()
    {
        _backButton = GetWidget("Back_Button");
        if (_backButton != null)
        {
            _backButton.OnMouseClick = OnBackButtonClick;
        }

        var inputTransform = GameUtility.FindChild(transform, "Input_Container").transform;

        // Index is set in the order GetComponentsInChildren returns the inputs. OnChange, Submit
        // and Update index _inputs up to 5, so at least six inputs are needed.
        _inputs = inputTransform.GetComponentsInChildren<UIInputNoPopup>();
        for (int i = 0; i < _inputs.Length; i++)
        {
            UIEventListener.Get(_inputs[i].gameObject).onClick += SetCurrentInput;
            _inputs[i].Index = i;
            EventDelegate.Add(_inputs[i].onChange, OnChange);
        }
        _brickAmountLabel = GameUtility.FindChild(transform, "BrickAmount_Label").GetComponent<UILabel>();
        _totalPriceLabel = GameUtility.FindChild(transform, "TotalPrice_Label").GetComponent<UILabel>();
        _calculatorTrans = GameUtility.FindChild(transform, "Calculator_Container").transform;
        // Every widget under the keypad container shares one handler, which tells the keys apart
        // by GameObject name.
        _calculatorButtons = _calculatorTrans.GetComponentsInChildren<WindowWidget>();
        for (int i = 0; i < _calculatorButtons.Length; i++)
        {
            if (_calculatorButtons[i] != null)
            {
                _calculatorButtons[i].OnMouseClick = OnCalculatorButtonClick;
            }
        }
    }

    void OnCloseWindow()
    {
        Singleton<WindowManager>.Instance.CloseWindow(this.ID);
    }
    void OnDestroy()
    {
        ModelManager.onLogoutEvent -= OnCloseWindow;

    }

    void OnChange()
    {
        // Rejects leading zeros that are not followed by a point: "05" is cleared with a toast,
        // while "0" and "0.5" are kept. The length check keeps Substring(0, 2) in range.
        if (_currentInput.value.Length > 1
            && _currentInput.value.Substring(0, 2) != "0."
            && _currentInput.value.StartsWith("0"))
        {
            PopupsManager.ShowToastShortTime(Configuration.Prompts[PromptID.StartWithZero]);
            _currentInput.value = string.Empty;
            return;
        }
        // A leading point gets a zero in front: ".5" becomes "0.5".
        if (_currentInput.value.StartsWith("."))
        {
            _currentInput.value = "0" + _currentInput.value;
        }
        // Wastage above the maximum is replaced by the maximum with no toast. Below 0 it is reset
        // to "0" with a toast.
        if (_currentInput.Index == 4 && !string.IsNullOrEmpty(_inputs[4].value))
        {

            var number = float.Parse(_inputs[4].value);
            if (number > _MaxWastageRate)
            {
                _inputs[4].value = _MaxWastageRate.ToString();
            }
            else if (number < 0)
            {
                _inputs[4].value = "0";
                PopupsManager.ShowToastShortTime(Configuration.Prompts[PromptID.OverRangeInput]);
            }
        }

        // Results are computed only when the first five inputs have text; the price is optional.
        if (!string.IsNullOrEmpty(_inputs[0].value) && !string.IsNullOrEmpty(_inputs[1].value)
            && !string.IsNullOrEmpty(_inputs[2].value) && !string.IsNullOrEmpty(_inputs[3].value)
            && !string.IsNullOrEmpty(_inputs[4].value))
        {
            double sceneLength = double.Parse(_inputs[0].value);
            double sceneWidth = double.Parse(_inputs[1].value);
            double tileLength = double.Parse(_inputs[2].value);
            double tileWidth = double.Parse(_inputs[3].value);
            // The percent becomes a fraction: 10 gives 0.1.
            double wastagePercent = double.Parse(_inputs[4].value) / 100.0f;
            double sceneArea = sceneWidth * sceneLength;
            // Each tile size is divided by 1000 before multiplying, so tile sizes are taken in
            // units a thousandth of the scene's.
            double brickArea = tileLength / 1000.0f * (tileWidth / 1000.0f);
            double totalAmount = sceneArea / brickArea;
            // Example: scene 5 by 4 gives area 20. Tile 600 by 300 gives 0.6 × 0.3 = 0.18, and 20
            // / 0.18 ≈ 111.11. With wastage 10, 111.11 / 0.9 ≈ 123.46, rounded up to 124 bricks.
            double brickAmount = Math.Ceiling(totalAmount / (1 - wastagePercent));
            // Counts above twelve nines are shown capped, with a toast. Negative counts show 0,
            // with a toast.
            if (brickAmount > 999999999999.0)
            {
                _brickAmountLabel.text = "999999999999";
                PopupsManager.ShowToastShortTime(Configuration.Prompts[PromptID.OverRangeCalculate]);
            }

            else if (brickAmount < 0)
            {
                _brickAmountLabel.text = "0";
                PopupsManager.ShowToastShortTime(Configuration.Prompts[PromptID.NegativeResults]);
            }

            else
            {
                _brickAmountLabel.text = brickAmount.ToString();
                if (!string.IsNullOrEmpty(_inputs[5].value))
                {
                    var price = decimal.Parse(_inputs[5].value);
                    // The price is worked in decimal and rounded to two places, with midpoints
                    // away from zero. Example: 124 bricks at 0.333 gives 41.292, shown as 41.29.
                    decimal totalPrice = Math.Round((decimal)brickAmount * price, 2, MidpointRounding.AwayFromZero);
                    if (totalPrice > 999999999999999)
                    {
                        _totalPriceLabel.text = "999999999999999";
                        PopupsManager.ShowToastShortTime(Configuration.Prompts[PromptID.OverRangeCalculate]);
                    }
                    else if (totalPrice < 0)
                    {
                        _totalPriceLabel.text = "0";
                        PopupsManager.ShowToastShortTime(Configuration.Prompts[PromptID.NegativeResults]);
                    }
                    else
                    {
                        _totalPriceLabel.text = totalPrice.ToString();
                    }
                }
                else
                {
                    // With no price entered, the brick count is shown and the total shows 0.
                    _totalPriceLabel.text = "0";
                }
            }
        }
        // If any of the first five inputs is empty, both labels reset to 0, so old results do not
        // stay after a field is cleared.
        if (string.IsNullOrEmpty(_inputs[0].value) || string.IsNullOrEmpty(_inputs[1].value)
            || string.IsNullOrEmpty(_inputs[2].value) || string.IsNullOrEmpty(_inputs[3].value)
            || string.IsNullOrEmpty(_inputs[4].value))
        {
            _brickAmountLabel.text = "0";
            _totalPriceLabel.text = "0";
        }
    }

    //focus on input
    private void SetCurrentInput(GameObject go)
    {
        UIInputNoPopup input = go.GetComponent<UIInputNoPopup>();
        SetCurrentInput(input);
    }

    /// <summary>
    /// Moves focus and returns early if the same index is chosen again. The previous input gets its
    /// default text back if it is empty, then loses selection and caret. The new input is selected
    /// and its caret is shown.
    /// </summary>
    void SetCurrentInput(UIInputNoPopup input)
    {
        if (_currentInput != null)
        {
            if (_currentInput.Index.Equals(input.Index))
                return;
            if (string.IsNullOrEmpty(_currentInput.value))
            {
                _currentInput.label.text = _currentInput.defaultText;
            }
            _currentInput.isSelected = false;
            _currentInput.caret.gameObject.SetActive(false);
            _currentInput.UpdateLabel();
        }
        _currentInput = input;
        _currentInput.isSelected = true;
        if (!_currentInput.caret.gameObject.activeSelf)
        {
            _currentInput.caret.gameObject.SetActive(true);
        }
        _currentInput.UpdateLabel();
    }

    /// <summary>
    /// get inpiut
    /// </summary>
    /// <param name="eventObj"></param>
    void OnCalculatorButtonClick(WindowWidget eventObj)
    {
        if (_currentInput == null)
            return;
        // Keys are matched by GameObject name; a widget with any other name does nothing.
        switch (eventObj.name)
        {
            case "One_Button":
                OnCalculatorEvent("1");
                break;
            case "Two_Button":
                OnCalculatorEvent("2");
                break;
            case "Three_Button":
                OnCalculatorEvent("3");
                break;
            case "Four_Button":
                OnCalculatorEvent("4");
                break;
            case "Five_Button":
                OnCalculatorEvent("5");
                break;
            case "Six_Button":
                OnCalculatorEvent("6");
                break;
            case "Seven_Button":
                OnCalculatorEvent("7");
                break;
            case "Eight_Button":
                OnCalculatorEvent("8");
                break;
            case "Nine_Button":
                OnCalculatorEvent("9");
                break;
            case "Zero_Button":
                OnCalculatorEvent("0");
                break;
            case "Point_Button":
                OnCalculatorEvent(".");
                break;
            case "Delete_Button":
                // Delete removes a character from the focused input through DoBack.
                _currentInput.DoBack();
                break;
            case "Enter_Button":
                Submit();
                break;
        }
    }

    /// <summary>
    /// Enter moves focus forward, from 5 back around to 0, the same as Tab.
    /// </summary>
    private void Submit()
    {
        if (_currentInput.Index >= 0 && _currentInput.Index < 5)
        {
            SetCurrentInput(_inputs[_currentInput.Index + 1]);
        }
        else if (_currentInput.Index == 5)
        {
            SetCurrentInput(_inputs[0]);
        }
    }

    void Update()
    {
        if (_currentInput == null)
            return;
        // Tab and Down move forward, from 5 around to 0; Up moves back, from 0 around to 5.
        if (Input.GetKeyDown(KeyCode.Tab)
                    || Input.GetKeyDown(KeyCode.DownArrow))
        {
            if (_currentInput.Index >= 0 && _currentInput.Index < 5)
            {
                SetCurrentInput(_inputs[_currentInput.Index + 1]);
            }
            else if (_currentInput.Index == 5)
            {
                SetCurrentInput(_inputs[0]);
            }
        }
        else if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            if (_currentInput.Index > 0 && _currentInput.Index <= 5)
            {
                SetCurrentInput(_inputs[_currentInput.Index - 1]);
            }
            else if (_currentInput.Index == 0)
            {
                SetCurrentInput(_inputs[5]);
            }
        }
    }

    private void OnCalculatorEvent(string num)
    {
        // Points NGUI's static UIInput.selection at the focused input before InsertSign adds the
        // character.
        UIInput.selection = _currentInput;
        _currentInput.InsertSign(num);
    }

    private void OnBackButtonClick(WindowWidget eventObj)
    {
        // Goes back by recreating the more window and then closing this one.
        Singleton<WindowManager>.Instance.CreatWindow(WindowID.WindowID_More);
        Singleton<WindowManager>.Instance.CloseWindow(WindowID.WindowID_Calculator);
    }
}
