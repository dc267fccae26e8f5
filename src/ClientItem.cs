/*
 * Shows one customer row in the client list and runs the row's invite, dial and delete actions.
 * Assigning Guest is the only entry point: it looks up the child widgets, binds their click
 * handlers and fills the labels from the model. The invite button switches the guest's tryout
 * status through ModelInfo, and turning it off goes through a confirm dialog first. The server
 * reply updates the label, the mark and the local _isInvite flag together. Delete asks ModelInfo
 * to remove the guest and on success hands the server message to WindowClient, which reloads the
 * whole list.
 */
using com.sytelor;
using System;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;

/// <summary>
/// 客户列表item
/// </summary>
public class ClientItem : MonoBehaviour
{
    //客户对象
    private GuestItemModel _Guest;
    /// <summary>
    /// Write-only. Each assignment stores the model first, because SetClient and the click handlers
    /// read _Guest, then finds the widgets again and refills the row. Handlers are assigned with
    /// '=', so assigning again replaces them instead of stacking them.
    /// </summary>
    public GuestItemModel Guest
    {
        set
        {
            _Guest = value;
            InitWidgets();
            SetClient();
        }
    }

    //组件
    private UISprite _clientSprite;
    private UILabel _nameLabel;
    private GameObject _dialButton;
    private UILabel _phoneLabel;
    private UILabel _experienceCodeLabel;
    private UILabel _creatTimeLabel;
    private GameObject _inviteButton;
    private GameObject _inviteMark;
    private GameObject _deleteButton;
    private TweenPosition _posTweeen;
    private TweenScale _scaleTween;

    /// <summary>
    /// Records whether the guest's tryout is on, and so which way the invite button switches. Only
    /// SetClient, from the model, or a successful server reply sets it.
    /// </summary>
    private bool _isInvite;

    /// <summary>
    /// 初始化组件
    /// </summary>
    private void InitWidgets()
    {
        _nameLabel = GameUtility.FindChild(transform, "Name_Label").GetComponent<UILabel>();
        _clientSprite = GameUtility.FindChild(transform, "Client_Sprite").GetComponent<UISprite>();
        _dialButton = GameUtility.FindChild(transform, "Dial_Button");
        if (_dialButton != null)
        {
            UIEventListener.Get(_dialButton).onClick = OnDialButtonClick;
        }
        _deleteButton = GameUtility.FindChild(transform, "Delete_Button");
        if (_deleteButton != null)
        {
            UIEventListener.Get(_deleteButton).onClick = OnDelteButtonClick;
        }
        // The phone number is shown by a UILabel on the dial button itself, so the label and the
        // button are one object.
        _phoneLabel = _dialButton.GetComponent<UILabel>();
        _experienceCodeLabel = GameUtility.FindChild(transform, "ExperienceCode_Label").GetComponent<UILabel>();
        _creatTimeLabel = GameUtility.FindChild(transform, "CreatTime_Label").GetComponent<UILabel>();
        _inviteButton = GameUtility.FindChild(transform, "Invite_Button");
        if (_inviteButton != null)
        {
            UIEventListener.Get(_inviteButton).onClick = OnInviteToggleClick;
        }
        _inviteMark = GameUtility.FindChild(transform, "Mark_Sprite");
    }

    /// <summary>
    /// 邀请按钮单击回调
    /// </summary>
    /// <param name="go"></param>
    private void OnInviteToggleClick(GameObject go)
    {
        // In NGUI, touch ID -2 is the right mouse button, so right-clicks are ignored here. The
        // dial and delete handlers do the same.
        if (UICamera.currentTouchID == -2)
        {
            return;
        }

        // Turning the tryout on is sent at once. Turning it off happens only from the confirm
        // dialog, which is given SureCancelTry.
        if (!_isInvite)
        {
            //发送体验码
            ModelInfo.OnSetTryoutStatus(_Guest.guest_id, SwitchType.On, OnInviteToggleClickCompletedAction);
        }
        else
        {
            PopupsManager.ShowConfirm(Configuration.Prompts[PromptID.TurnOffExp], Configuration.Prompts[PromptID.TurnOffExpReminder],
                Configuration.Prompts[PromptID.Confirm], Configuration.Prompts[PromptID.Cancel],
                SureCancelTry, null);
        }
    }

    /// <summary>
    /// 设置邀请回调
    /// </summary>
    /// <param name="statusKV"></param>
    private void OnInviteToggleClickCompletedAction(KeyValuePair<bool, TryoutStatusSetResponseModel> statusKV)
    {
        string confirmString;
        // On failure nothing local changes, so _isInvite stays false and the next click again
        // tries to turn the tryout on.
        if (statusKV.Key)
        {
            _experienceCodeLabel.text = statusKV.Value.tryoutItem.GetName();
            _inviteMark.SetActive(true);
            _isInvite = true;

            // The alert text joins the customer prompt, the guest's name, the success prompt and
            // the tryout item's name with no separators, so any spacing must come from the prompt
            // strings.
            confirmString = Configuration.Prompts[PromptID.Customer] + _Guest.guest_name + Configuration.Prompts[PromptID.SuccessSendExpCode] + statusKV.Value.tryoutItem.GetName();

            PopupsManager.ShowAlert(confirmString, "知道了", null);
        }
        else
        {
            if (!string.IsNullOrEmpty(statusKV.Value.errmsg))
            {
                confirmString = statusKV.Value.errmsg;
            }
            else
            {
                confirmString = Configuration.Prompts[PromptID.FailureSendExpCode];
            }

            PopupsManager.ShowToastShortTime(confirmString);
        }
    }

    /// <summary>
    /// 确定取消邀请体验
    /// </summary>
    private void SureCancelTry()
    {
        string confirmString;
        // confirmString is declared outside the lambda and is assigned on every path inside it
        // before the toast reads it. On success the toast shows whatever errmsg the server
        // returned.
        ModelInfo.OnSetTryoutStatus(_Guest.guest_id, SwitchType.Off, (KeyValuePair<bool, TryoutStatusSetResponseModel> statusKV) =>
        {

            if (statusKV.Key)
            {
                _experienceCodeLabel.text = statusKV.Value.tryoutItem.GetName();
                _inviteMark.SetActive(false);
                _isInvite = false;
                confirmString = statusKV.Value.errmsg;
            }
            else
            {
                if (!string.IsNullOrEmpty(statusKV.Value.errmsg))
                {
                    confirmString = statusKV.Value.errmsg;
                }
                else
                {
                    confirmString = "Operation unsuccessful!";
                }
            }

            PopupsManager.ShowToastShortTime(confirmString);
        });
    }

    /// <summary>
    /// 拨号按键单击回调
    /// </summary>
    /// <param name="eventObj"></param>
    private void OnDialButtonClick(GameObject eventObj)
    {
        if (UICamera.currentTouchID == -2)
        {
            return;
        }

        // CallPhone runs first and ConfirmWithoutTitle is looked up under the UI root afterwards.
        // On Android and iOS players that object must exist by then so its background width can be
        // set to 500.
        _Guest.CallPhone();
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            GameUtility.FindChild(Global.UIRoot, "ConfirmWithoutTitle").GetComponent<MessageBox>()._SetBackgroundWidth = 500;
        }
    }

    /// <summary>
    /// 删除按键单击回调
    /// </summary>
    /// <param name="eventObj"></param>
    private void OnDelteButtonClick(GameObject eventObj)
    {
        if (UICamera.currentTouchID == -2)
        {
            return;
        }

        // Success does not remove this row directly. WindowClient.DeleteGuest reloads the whole
        // guest list and then shows the server's message as a toast.
        ModelInfo.OnDeleteGuest(_Guest.guest_id, (KeyValuePair<bool, GuestDeleteResponseModel> deleteKV) =>
        {
            if (deleteKV.Key)
            {
                WindowClient.Instance.DeleteGuest(deleteKV.Value.errmsg);
            }
            else
            {
                if (!string.IsNullOrEmpty(deleteKV.Value.errmsg))
                {
                    PopupsManager.ShowToastShortTime(deleteKV.Value.errmsg);
                }
                else
                {
                    PopupsManager.ShowToastShortTime("Operation unsuccessful!");
                }
            }
        });
    }

    /// <summary>
    /// 设置customer item的数据
    /// </summary>
    private void SetClient()
    {
        // Random.Range with ints excludes the upper bound, so index is 1, 2 or 3, giving for
        // example Icon_Men2 or Icon_Lady3. A new index is picked on every Guest assignment, so one
        // guest can get another icon after a reload.
        int index = UnityEngine.Random.Range(1, 4);
        if (_Guest.IsMale())
        {
            _clientSprite.spriteName = "Icon_Men" + index.ToString();
        }
        else
        {
            _clientSprite.spriteName = "Icon_Lady" + index.ToString();
        }

        _nameLabel.text = _Guest.guest_name;
        GameUtility.LabelWarp(_nameLabel, _Guest.guest_name, null);
        _phoneLabel.text = _Guest.guest_mobile;
        _creatTimeLabel.text = _Guest.GetCreationTime();
        // A null tryoutItem shows a dash and counts as not invited. Otherwise IsEnabled sets the
        // invite state, and the code's name is shown either way.
        if (_Guest.tryoutItem != null)
        {
            if (_Guest.tryoutItem.IsEnabled())
            {
                _isInvite = true;
                _inviteMark.SetActive(true);
            }
            else
            {
                _isInvite = false;
                _inviteMark.SetActive(false);
            }

            _experienceCodeLabel.text = _Guest.tryoutItem.GetName();
        }
        else
        {
            _experienceCodeLabel.text = "——";
            _isInvite = false;
            _inviteMark.SetActive(false);
        }
    }
}
