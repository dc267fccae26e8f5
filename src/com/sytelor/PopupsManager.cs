using System;
using System.Collections;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// 弹出框管理器
    /// </summary>
    public sealed class PopupsManager
    {
        #region Member Fields

        /// <summary>
        /// Only one popup can exist at a time; while this is non-null every further Show call is
        /// rejected and returns false.
        /// </summary>
        private static GameObject _lastShowObject;      //最后一次弹出的弹窗
        private static MessageBox _lastMessageBox;      //弹窗模型
        private static Transform _parent;               //父窗口

        #endregion

        #region Member Properties

        /// <summary>
        /// 父窗口
        /// </summary>
        private static Transform _Parent
        {
            get
            {
                // The parent is looked up once and cached; if neither the "UIRoot" tag nor an
                // object named "UI Root" exists, null is returned and the search repeats on the
                // next call.
                if (_parent != null)
                    return _parent;
                GameObject root = GameObject.FindWithTag("UIRoot") ?? GameObject.Find("UI Root");
                if (root != null)
                    _parent = root.transform;
                return _parent;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// 显示短时间的无图片Toast
        /// </summary>
        /// <param name="text">文本</param>
        public static void ShowToastShortTime(string text)
        {
            // Two seconds for short toasts; the long variant uses 3.5 seconds.
            ShowToast(text, 2.0f);
        }

        /// <summary>
        /// 显示长时间的无图片Toast
        /// </summary>
        /// <param name="text">文本</param>
        public static void ShowToastLongTime(string text)
        {
            ShowToast(text, 3.5f);
        }

        /// <summary>
        /// 显示无图片Toast
        /// </summary>
        /// <param name="text">文本</param>
        /// <param name="duration">持续长短</param>
        public static void ShowToast(string text, float duration)
        {
            // The close timer starts only when this toast was actually created, so a toast never
            // closes some other popup that was already showing.
            if (Show(PopupsType.ToastWithoutImage, string.Empty, text))
                CoroutineManager.Excute(_DelayClose(_lastShowObject, duration));
        }

        /// <summary>
        /// 显示加载中
        /// </summary>
        public static void ShowLoading()
        {
            Show(PopupsType.Loading, string.Empty, string.Empty);
        }

        /// <summary>
        /// 显示进度条
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="text">文本</param>
        /// <param name="value">进度值</param>
        /// <param name="onDone">完成</param>
        public static void ShowProgerssBar(string title, string text, float value, Action onDone = null)
        {
            // Show is refused while the bar is already open, so repeated calls fall through to the
            // field updates below that refresh the existing bar in place; a popup other than the
            // bar is left untouched.
            Show(PopupsType.ProgressBar, title, text, value);
            bool isBar = _lastMessageBox != null && _lastShowObject.name == PopupsType.ProgressBar.ToString();

            if (isBar)
            {
                _lastMessageBox.Title = title;
                _lastMessageBox.Content = text;
                _lastMessageBox.SliderValue = value;
            }

            // Progress above 0.97 counts as finished, so a caller that stops at 0.98 or 0.99 still
            // closes the bar and gets onDone.
            if (isBar && value > 0.97f)
            {
                // Only the bar itself is closed; if another popup blocked it, nothing is closed and
                // onDone does not fire.
                Close();

                if (onDone != null)
                    onDone();
            }
        }

        /// <summary>
        /// 显示进度条
        /// </summary>
        /// <param name="value">进度值</param>
        /// <param name="onDone">完成</param>
        public static void ShowProgerssBarWithoutText(float value, Action onDone = null)
        {
            // Same rule as the titled bar: later calls only move the slider, and values above 0.97
            // close it and fire onDone; a popup other than the bar is left untouched.
            Show(PopupsType.ProgressBarWithoutText, string.Empty, string.Empty, value);
            bool isBar = _lastMessageBox != null && _lastShowObject.name == PopupsType.ProgressBarWithoutText.ToString();
            if (isBar)
                _lastMessageBox.SliderValue = value;

            if (isBar && value > 0.97f)
            {
                Close();

                if (onDone != null)
                    onDone();
            }
        }

        /// <summary>
        /// 显示提示框
        /// </summary>
        /// <param name="text">文本</param>
        /// <param name="buttonText">按钮文本</param>
        /// <param name="callback">回调</param>
        public static void ShowAlert(string text, string buttonText = "知道了", Action callback = null)
        {
            // The "No" text is passed only to fill the parameter; an alert carries a single
            // button.
            Show(PopupsType.AlertWithoutTitle, string.Empty, text, 0, buttonText, "No", callback);
        }

        /// <summary>
        /// 显示提示框
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="text">文本</param>
        /// <param name="buttonText">按钮文本</param>
        /// <param name="callback">回调</param>
        public static void ShowAlert(string title, string text, string buttonText = "知道了", Action callback = null)
        {
            Show(PopupsType.Alert, title, text, 0, buttonText, "No", callback);
        }

        /// <summary>
        /// 显示提示框
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="text">文本</param>
        /// <param name="alignment">文本对齐方式</param>
        /// <param name="buttonText">按钮文本</param>
        /// <param name="callback">回调</param>
        public static void ShowAlert(string title, string text, NGUIText.Alignment alignment, string buttonText = "知道了", Action callback = null)
        {
            Show(PopupsType.Alert, title, text, 0, buttonText, "No", callback, null, null, alignment);
        }

        /// <summary>
        /// 显示确认框
        /// </summary>
        /// <param name="text">文本</param>
        /// <param name="yesButtonText">确定按钮文本</param>
        /// <param name="noButtonText">取消按钮文本</param>
        /// <param name="yesButtonCallback">确定按钮回调</param>
        /// <param name="noButtonCallback">取消按钮回调</param>
        public static void ShowConfirm(string text, string yesButtonText = "确认", string noButtonText = "取消", Action yesButtonCallback = null, Action noButtonCallback = null)
        {
            Show(PopupsType.ConfirmWithoutTitle, string.Empty, text, 0, yesButtonText, noButtonText, yesButtonCallback, noButtonCallback);
        }

        /// <summary>
        /// 显示确认框
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="text">文本</param>
        /// <param name="yesButtonText">确定按钮文本</param>
        /// <param name="noButtonText">取消按钮文本</param>
        /// <param name="yesButtonCallback">确定按钮回调</param>
        /// <param name="noButtonCallback">取消按钮回调</param>
        public static void ShowConfirm(string title, string text, string yesButtonText = "确认", string noButtonText = "取消", Action yesButtonCallback = null, Action noButtonCallback = null)
        {
            Show(PopupsType.Confirm, title, text, 0, yesButtonText, noButtonText, yesButtonCallback, noButtonCallback);
        }

        /// <summary>
        /// 显示确认框
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="text">文本</param>
        /// <param name="alignment">文本对齐方式</param>
        /// <param name="yesButtonText">确定按钮文本</param>
        /// <param name="noButtonText">取消按钮文本</param>
        /// <param name="yesButtonCallback">确定按钮回调</param>
        /// <param name="noButtonCallback">取消按钮回调</param>
        public static void ShowConfirm(string title, string text, NGUIText.Alignment alignment, string yesButtonText = "确认", string noButtonText = "取消", Action yesButtonCallback = null, Action noButtonCallback = null)
        {
            Show(PopupsType.Confirm, title, text, 0, yesButtonText, noButtonText, yesButtonCallback, noButtonCallback, null, alignment);
        }

        /// <summary>
        /// 显示
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="title">标题</param>
        /// <param name="text">文本</param>
        /// <param name="value">进度值</param>
        /// <param name="yesButtonText">确定按钮文本</param>
        /// <param name="noButtonText">取消按钮文本</param>
        /// <param name="yesButtonCallback">确定按钮回调</param>
        /// <param name="noButtonCallback">取消按钮回调</param>
        /// <param name="parent">父窗口</param>
        /// <param name="alignment">文本的对齐方式</param>
        public static bool Show(PopupsType type, string title, string text, float value = 0.0f, string yesButtonText = "Yes", string noButtonText = "No", Action yesButtonCallback = null, Action noButtonCallback = null, Transform parent = null, NGUIText.Alignment alignment = NGUIText.Alignment.Automatic)
        {
            // Returning false rather than queueing means a request made while a popup is open is
            // simply dropped.
            if (_lastShowObject != null)
                return false;

            //加载预制物
            GameObject go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(AppConfig.PopupsResourcesDirectory + type));
            // The prefab is loaded by the enum name under the popups resource folder, so each
            // PopupsType value needs a prefab of the same name there.
            go.name = type.ToString();
            //设置父窗口型
            Transform goTransform = go.transform;
            if (parent == null)
                goTransform.SetParent(_Parent);
            else
                goTransform.SetParent(parent);
            // Reset local transform after reparenting so the prefab sits centred at unit scale
            // under the UI root whatever its saved values were.
            goTransform.localPosition = Vector3.zero;
            goTransform.localScale = Vector3.one;
            goTransform.localRotation = Quaternion.identity;

            //显示
            _lastShowObject = go;
            _lastMessageBox = _lastShowObject.GetComponent<MessageBox>();
            _lastMessageBox.Title = title;
            _lastMessageBox.Content = text;
            _lastMessageBox.SliderValue = value;
            _lastMessageBox.Button_Yes = yesButtonText;
            _lastMessageBox.Button_No = noButtonText;
            _lastMessageBox.ContentAlignment = alignment;
            // Both buttons close the popup before running the callback, so a callback may open a
            // new popup without being rejected by the single-popup check.
            _lastMessageBox.SureEvent = () =>
            {
                Close();
                if (yesButtonCallback != null)
                    yesButtonCallback();
            };
            _lastMessageBox.CancelEvent = () =>
            {
                Close();
                if (noButtonCallback != null)
                    noButtonCallback();
            };

            return true;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public static void Close()
        {
            // The fields are cleared before Destroy so the popup slot is free at once; Unity's
            // Destroy takes effect only at the end of the frame.
            GameObject tempGo = _lastShowObject;
            _lastShowObject = null;
            _lastMessageBox = null;
            UnityEngine.Object.Destroy(tempGo);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// 延迟关闭
        /// </summary>
        /// <param name="toast">要关闭的Toast</param>
        /// <param name="duration">持续延迟时间</param>
        private static IEnumerator _DelayClose(GameObject toast, float duration)
        {
            // Only the toast is closed; if it was closed early and another popup took its place,
            // that popup stays.
            yield return new WaitForSeconds(duration);
            if (ReferenceEquals(_lastShowObject, toast))
                Close();
        }

        #endregion
    }
}
