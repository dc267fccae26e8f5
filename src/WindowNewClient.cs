/*
 * Collects a new customer's name, mobile number and toggle value, checks them and adds the guest
 * through ModelInfo.OnAddGuest. On success it passes RefreshClientList to its close call; that
 * clears the form and reloads WindowClient's list. The result message is kept in _showMes and
 * shown once that reload succeeds. On failure the window stays open and the message appears at
 * once.
 */
using com.sytelor;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UIFrameWork;
using UnityEngine;

/// <summary>
/// 添加新客户界面
/// </summary>
public class WindowNewClient : BaseWindow
{
    private WindowWidget _closeButton;
    private UIInput _nameInput;
    private UIInput _mobileInput;
    private UIToggle _maleToggle;
    private WindowWidget _submitButton;

    /// <summary>
    /// Carries the result message across the close and the asynchronous reload to SuccessAction.
    /// </summary>
    private string _showMes;
    private string _nullName;
    private string _nullPhone;
    private string _invalidFormat;
    private string _succeed;
    private string _failure;

    protected override void SetWindowID()
    {
        ID = WindowID.WindowID_NewClient;
    }

    protected override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        Type = WindowType.Normal;
        _closeButton = GetWidget("Close_Button");
        if (_closeButton != null)
        {
            _closeButton.OnMouseClick = OnCloseButtonClick;
        }

        _nameInput = GameUtility.FindChild(transform, "Name_Input").GetComponent<UIInput>();
        _mobileInput = GameUtility.FindChild(transform, "Mobile_Input").GetComponent<UIInput>();
        _maleToggle = GameUtility.FindChild(transform, "Male_Toggle").GetComponent<UIToggle>();
        _submitButton = GetWidget("Submit_Button");
        if (_submitButton != null)
        {
            _submitButton.OnMouseClick = OnSubmitButtonClick;
        }
    }

    private void Start()
    {
        ModelManager.onLogoutEvent += OnCloseWindow;
    }

    private void OnCloseWindow()
    {
        WindowManager.Instance.CloseWindow(ID);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            if (_nameInput.isSelected)
            {
                _mobileInput.isSelected = true;
            }
            else if (_mobileInput.isSelected)
            {
                _nameInput.isSelected = true;
            }
            else
            {
                // Tab with neither field focused returns early, which also skips the Enter check
                // for that frame.
                return;
            }
        }

        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
            // The first Enter only focuses the name field. Later presses submit only when both
            // fields are filled, so the empty-field toasts appear only from the button.
            if (!_nameInput.isSelected && !_mobileInput.isSelected)
            {
                _nameInput.isSelected = true;
                return;
            }

            if (!string.IsNullOrEmpty(_nameInput.value) && !string.IsNullOrEmpty(_mobileInput.value))
            {
                OnSubmitButtonClick(_submitButton);
            }
        }
    }

    private void OnCloseButtonClick(WindowWidget eventObj)
    {
        WindowManager.Instance.CloseWindow(WindowID.WindowID_NewClient);
    }

    /// <summary>
    /// 提交图标按键单击回调
    /// </summary>
    /// <param name="eventObj"></param>
    private void OnSubmitButtonClick(WindowWidget eventObj)
    {
        string name = _nameInput.value;
        string phone = _mobileInput.value;
        if (string.IsNullOrEmpty(name))
        {
            PopupsManager.ShowToastShortTime(Configuration.Prompts[PromptID.EmptyCustomerName]);
            return;
        }
        if (string.IsNullOrEmpty(phone))
        {
            PopupsManager.ShowToastShortTime(Configuration.Prompts[PromptID.EmptyPhone]);
            return;
        }

        // The checks run in order (name, phone, format), and the first failure shows one toast and
        // returns. The format needs exactly 11 digits, starting with 1 and with a second digit
        // from 3 to 8. So 13812345678 passes and 12812345678 fails.
        Regex phoneIsIntRegex = new Regex("^\\d{11}$");
        Regex phoneNumberRegex = new Regex("^[1][3-8][0-9]{9}$");
        if (!phoneIsIntRegex.IsMatch(phone) || phone.Length != 11 || !phoneNumberRegex.IsMatch(phone))
        {
            PopupsManager.ShowToastShortTime(Configuration.Prompts[PromptID.InvalidPhoneFormat]);
            return;
        }

        ModelInfo.OnAddGuest(name, phone, _maleToggle.value, (KeyValuePair<bool, GuestAddResponseModel> newClientKV) =>
        {
            if (newClientKV.Key)
            {
                // Even on success, a non-empty server message replaces the default success prompt.
                if(!string.IsNullOrEmpty(newClientKV.Value.errmsg))
                {
                    _showMes = newClientKV.Value.errmsg;
                }
                else
                {
                    _showMes = Configuration.Prompts[PromptID.SuccessNewCustomer];
                }
                WindowManager.Instance.CloseWindow(WindowID.WindowID_NewClient, RefreshClientList);
            }
            else
            {
                if (!string.IsNullOrEmpty(newClientKV.Value.errmsg))
                {
                    _showMes = newClientKV.Value.errmsg;
                }
                else
                {
                    _showMes = Configuration.Prompts[PromptID.FailureNewCustomer];
                }
                PopupsManager.ShowToastShortTime(_showMes);
            }
        });
    }

    /// <summary>
    /// 刷新客户列表
    /// </summary>
    private void RefreshClientList()
    {
        // The form is cleared and the toggle set back to true before the list reloads. The reload
        // goes through WindowClient.Instance, so the client list window must have woken first.
        _nameInput.value = null;
        _mobileInput.value = null;
        _maleToggle.value = true;

        WindowClient.Instance.InitGuests(SuccessAction);
    }

    /// <summary>
    /// 成功的回调
    /// </summary>
    private void SuccessAction()
    {
        PopupsManager.ShowToastShortTime(_showMes);
    }

    private void OnDestroy()
    {
        ModelManager.onLogoutEvent -= OnCloseWindow;
    }
}
