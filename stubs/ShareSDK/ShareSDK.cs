// Stand-in for ShareSDK's Unity plug-in (MobTech, namespace cn.sharesdk.unity3d): no sharing service is reached.
// Each share is logged and answered at once through shareHandler with Success; every client counts as installed.
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { WeChat, WeChatMoments, QQ }
    public enum ResponseState { Success, Fail, Cancel }

    public delegate void ShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

    public class ShareSDK : MonoBehaviour
    {
        int lastRequest;
        public ShareResultHandler shareHandler;

        public bool IsClientValid(PlatformType platform) { return true; }

        public int ShareContent(PlatformType platform, ShareContent content)
        {
            int reqID = ++lastRequest;
            Debug.Log("ShareSDK: share to " + platform + ": " + MiniJSON.jsonEncode(content.fields));
            // The handler runs before ShareContent returns, so it sees a request id the caller
            // does not hold yet; the real plug-in answers only after the share screen closes.
            if (shareHandler != null) shareHandler(reqID, ResponseState.Success, platform, new Hashtable());
            return reqID;
        }
    }

    public class ShareContent
    {
        internal readonly Hashtable fields = new Hashtable();
        public void SetTitle(string title) { fields["title"] = title; }
        public void SetText(string text) { fields["text"] = text; }
        public void SetUrl(string url) { fields["url"] = url; }
        public void SetTitleUrl(string url) { fields["titleUrl"] = url; }
        public void SetImagePath(string path) { fields["imagePath"] = path; }
        public void SetImageUrl(string url) { fields["imageUrl"] = url; }
        public void SetThumbImageUrl(string url) { fields["thumbImageUrl"] = url; }
        public void SetShareType(int type) { fields["type"] = type; }
    }
}
