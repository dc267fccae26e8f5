/*
 * Keeps its component alive across scene loads; Speak calls Silence only for non-empty text, and
 * Silence's body is empty.
 */
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// 语音合成
    /// </summary>
    public class TTSManager : MonoBehaviour
    {
        #region Unity Methods

        void Awake()
        {
            DontDestroyOnLoad(this);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// 字符串转语音
        /// </summary>
        /// <param name="text">文本</param>
        public static void Speak(string text)
        {
            if (!string.IsNullOrEmpty(text))
                Silence();
        }

        /// <summary>
        /// 中断
        /// </summary>
        public static void Silence()
        {
        }
        #endregion
    }
}
