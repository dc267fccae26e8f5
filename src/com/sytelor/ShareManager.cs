/*
 * Wraps the ShareSDK component for sharing to WeChat, WeChat moments, QQ, the photo album and the
 * official website. Awake adds the ShareSDK component to this object. Platform shares go through
 * ShareContent, which refuses a missing client and fills a ShareContent according to the content
 * type and the runtime platform. Local-image shares to the three chat platforms, album saves and
 * the website share are reported to the server by _ShareRecord through
 * ModelInfo.OnRecordSchemeShare, with product ids gathered from the current room scene; URL-image
 * and link shares are not reported.
 */
using cn.sharesdk.unity3d;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace com.sytelor
{
    public class ShareManager : Singleton<ShareManager>
    {
        #region Member Fields

        /// <summary>
        /// Created in Awake; share methods called before Awake would use a null field.
        /// </summary>
        private ShareSDK _shareSDK;

        #endregion

        #region Unity Methods

        void Awake()
        {
            _shareSDK = gameObject.AddComponent<ShareSDK>();
            // The handler only prints results, so no share outcome reaches callers.
            _shareSDK.shareHandler = _ShareResultHandler;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// 分享本地图片到微信好友
        /// </summary>
        /// <param name="imagePath">图片路径</param>
        public void ShareLocalImageToWeChatFriend(string imagePath)
        {
            ShareLocalImage(PlatformType.WeChat, imagePath);
            // The share is recorded as soon as it is requested, unless ShareContent returned
            // early because the client is not installed.
            if (_shareSDK.IsClientValid(PlatformType.WeChat))
                _ShareRecord(SharePlatformType.WechatFriend);
        }

        /// <summary>
        /// 分享远程图片到微信好友
        /// </summary>
        /// <param name="imageUrl">图片地址</param>
        public void ShareUrlImageToWeChatFriend(string imageUrl)
        {
            // URL-image shares are not reported to the server.
            ShareUrlImage(PlatformType.WeChat, imageUrl);
        }

        /// <summary>
        /// 分享链接到微信好友
        /// </summary>
        /// <param name="thumbnailUrl">缩略图地址</param>
        /// <param name="title">标题</param>
        /// <param name="url">访问地址</param>
        /// <param name="text">描述</param>
        public void ShareUrlToWeChatFriend(string thumbnailUrl, string title, string url, string text)
        {
            // Link shares are not reported to the server either.
            ShareURL(PlatformType.WeChat, thumbnailUrl, title, url, text);
        }

        /// <summary>
        /// 分享本地图片到微信朋友圈
        /// </summary>
        /// <param name="imagePath">图片路径</param>
        public void ShareLocalImageToWeChatMoment(string imagePath)
        {
            ShareLocalImage(PlatformType.WeChatMoments, imagePath);
            if (_shareSDK.IsClientValid(PlatformType.WeChatMoments))
                _ShareRecord(SharePlatformType.WechatMoment);
        }

        /// <summary>
        /// 分享远程图片到微信朋友圈
        /// </summary>
        /// <param name="imageUrl">图片地址</param>
        public void ShareUrlImageToWeChatMoment(string imageUrl)
        {
            ShareUrlImage(PlatformType.WeChatMoments, imageUrl);
        }

        /// <summary>
        /// 分享链接到微信朋友圈
        /// </summary>
        /// <param name="thumbnailUrl">缩略图地址</param>
        /// <param name="title">标题</param>
        /// <param name="url">访问地址</param>
        /// <param name="text">描述</param>
        public void ShareUrlToWeChatMoment(string thumbnailUrl, string title, string url, string text)
        {
            ShareURL(PlatformType.WeChatMoments, thumbnailUrl, title, url, text);
        }

        /// <summary>
        /// 分享本地图片到QQ
        /// </summary>
        /// <param name="imagePath">图片路径</param>
        public void ShareLocalImageToQQ(string imagePath)
        {
            ShareLocalImage(PlatformType.QQ, imagePath);
            if (_shareSDK.IsClientValid(PlatformType.QQ))
                _ShareRecord(SharePlatformType.QQFriend);
        }

        /// <summary>
        /// 分享远程图片到QQ
        /// </summary>
        /// <param name="imageUrl">图片地址</param>
        public void ShareUrlImageToQQ(string imageUrl)
        {
            ShareUrlImage(PlatformType.QQ, imageUrl);
        }

        /// <summary>
        /// 分享链接到QQ
        /// </summary>
        /// <param name="thumbnailUrl">缩略图地址</param>
        /// <param name="title">标题</param>
        /// <param name="url">访问地址</param>
        /// <param name="text">描述</param>
        public void ShareUrlToQQ(string thumbnailUrl, string title, string url, string text)
        {
            ShareURL(PlatformType.QQ, thumbnailUrl, title, url, text);
        }

        /// <summary>
        /// 分享贴图到相册
        /// </summary>
        /// <param name="tex2D"></param>
        /// <param name="filenameWithoutExtension"></param>
        /// <param name="isRecord">是否记录本次分享行为</param>
        public void ShareImageToAlbum(Texture2D tex2D, string filenameWithoutExtension = null, bool isRecord = true)
        {
            // Mobile platforms hand the texture to NativeManager. The Windows editor and player
            // write a JPEG at quality 100 into a desktop folder named after the product. Other
            // platforms save nothing, yet the share is still recorded when isRecord is true.
            if (Application.isMobilePlatform)
            {
                NativeManager.SaveToGallery(tex2D);
            }
            else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                //获取桌面路径
                string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\" + Application.productName;
                if (!Directory.Exists(desktopPath))
                {
                    Directory.CreateDirectory(desktopPath);
                }
                //保存图片
                string imagePath = desktopPath + "\\" + (string.IsNullOrEmpty(filenameWithoutExtension) ? DateTime.Now.ToString("yyyyMMddHHmmss") : filenameWithoutExtension) + ".jpg";
                File.WriteAllBytes(imagePath, tex2D.EncodeToJPG(100));
                //提示
                PopupsManager.ShowToastShortTime("方案已保存到“桌面->" + Application.productName + "”文件夹");
            }

            if (isRecord)
                _ShareRecord(SharePlatformType.LocalAlbum);
        }

        /// <summary>
        /// 分享到官方网站
        /// </summary>
        /// <param name="tex2D"></param>
        /// <param name="areas"></param>
        /// <param name="desc"></param>
        public void ShareToOfficialWebsite(Texture2D tex2D, List<AreaItemModel> areas, string desc)
        {
            // areas must be non-null; only their area_id values are sent.
            string[] areaIds = new string[areas.Count];
            for (int i = 0; i < areas.Count; i++)
            {
                areaIds[i] = areas[i].area_id;
            }

            // The height keeps the aspect ratio for a width of 1024. A 2048 by 1536 texture gives
            // 1536 / (2048 / 1024) = 768, so 1024 by 768 is requested. The int cast truncates any
            // fraction.
            float height = tex2D.height / (tex2D.width / 1024f);
            TextureScale.Bilinear(tex2D, 1024, (int)height);

            _ShareRecord(SharePlatformType.OfficialWebsite, tex2D, areaIds, desc);
        }

        /// <summary>
        /// 分享本地图片
        /// </summary>
        /// <param name="platformType"></param>
        /// <param name="imagePath">图片路径</param>
        public void ShareLocalImage(PlatformType platformType, string imagePath)
        {
            ShareContent(platformType, imagePath, ShareContentType.LocalImage);
        }

        /// <summary>
        /// 分享远程图片
        /// </summary>
        /// <param name="platformType"></param>
        /// <param name="imageUrl">图片地址</param>
        public void ShareUrlImage(PlatformType platformType, string imageUrl)
        {
            ShareContent(platformType, imageUrl, ShareContentType.UrlImage);
        }

        /// <summary>
        /// 分享链接
        /// </summary>
        /// <param name="platformType"></param>
        /// <param name="thumbnailUrl">缩略图地址</param>
        /// <param name="title">标题</param>
        /// <param name="url">访问地址</param>
        /// <param name="text">描述</param>
        public void ShareURL(PlatformType platformType, string thumbnailUrl, string title, string url, string text)
        {
            ShareContent(platformType, thumbnailUrl, ShareContentType.Url, title, url, text);
        }

        /// <summary>
        /// 分享
        /// </summary>
        /// <param name="platformType"></param>
        /// <param name="imagePathOrUrl">图片路径或地址</param>
        /// <param name="type">分享内容类型</param>
        /// <param name="title">标题</param>
        /// <param name="titleUrl">访问地址</param>
        /// <param name="text">描述</param>
        public void ShareContent(PlatformType platformType, string imagePathOrUrl, ShareContentType type, string title = "", string titleUrl = "", string text = "")
        {
            #region Check Client Exist

            // Only these three platforms are checked for an installed client; a missing one shows
            // a toast and shares nothing.
            if (platformType == PlatformType.QQ && !_shareSDK.IsClientValid(PlatformType.QQ))
            {
                PopupsManager.ShowToastShortTime("本地尚未安装“QQ”！");
                return;
            }
            if (platformType == PlatformType.WeChatMoments && !_shareSDK.IsClientValid(PlatformType.WeChatMoments))
            {
                PopupsManager.ShowToastShortTime("本地尚未安装“微信”！");
                return;
            }
            if (platformType == PlatformType.WeChat && !_shareSDK.IsClientValid(PlatformType.WeChat))
            {
                PopupsManager.ShowToastShortTime("本地尚未安装“微信”！");
                return;
            }

            #endregion

            ShareContent content = new ShareContent();
            switch (type)
            {
                //分享本地图片
                case ShareContentType.LocalImage:
                    content.SetImagePath(imagePathOrUrl);
                    content.SetShareType(2);
                    break;

                //分享远端图片
                case ShareContentType.UrlImage:
                    content.SetImageUrl(imagePathOrUrl);
                    content.SetShareType(2);
                    break;

                case ShareContentType.Url:
                    content.SetTitle(title);
                    content.SetText(text);
                    content.SetImageUrl(imagePathOrUrl);
                    // The link field depends on the runtime. On Android, WeChat targets use SetUrl
                    // and QQ uses SetTitleUrl. On iPhone, every target gets SetUrl plus a
                    // thumbnail URL. Elsewhere no link is set.
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        if (platformType == PlatformType.WeChat || platformType == PlatformType.WeChatMoments)
                            content.SetUrl(titleUrl);
                        else if (platformType == PlatformType.QQ)
                            content.SetTitleUrl(titleUrl);
                    }
                    else if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        content.SetThumbImageUrl(imagePathOrUrl);
                        content.SetUrl(titleUrl);
                    }
                    content.SetShareType(4);
                    break;
            }


            // Results arrive later through shareHandler, not here.
            _shareSDK.ShareContent(platformType, content);

        }

        #endregion

        #region Private Methods

        /// <summary>
        /// 分享记录
        /// </summary>
        private void _ShareRecord(SharePlatformType shareType, Texture2D tex2D = null, string[] areaIds = null, string desc = null)
        {
            // Product ids come only from scene items marked IsShow, each id once, in first-seen
            // order.
            List<string> ids = new List<string>();
            var scene = RoomSceneInfo.Read();
            if (scene.List != null)
            {
                foreach (var item in scene.List)
                {
                    if (item.ProductList != null && item.IsShow)
                    {
                        foreach (var goodsCommonItemModel in item.ProductList)
                        {
                            if (!ids.Contains(goodsCommonItemModel.goods_commonid))
                                ids.Add(goodsCommonItemModel.goods_commonid);
                        }
                    }
                }
            }

            // Without a current room scene nothing is recorded; only the website share reports
            // this with a toast.
            if (AppConfig.CurrentRoomSceneInstance == null)
            {
                if (shareType == SharePlatformType.OfficialWebsite)
                {
                    PopupsManager.ShowToastShortTime("分享失败");
                }
                return;
            }

            ModelInfo.OnRecordSchemeShare(AppConfig.CurrentRoomSceneInstance.id, shareType, ids.ToArray(), areaIds, desc, tex2D, kvp =>
            {
                // Only website shares show the outcome to the user; other recordings succeed or
                // fail silently.
                if (shareType == SharePlatformType.OfficialWebsite)
                {
                    if (kvp.Key && kvp.Value != null && kvp.Value.errcode == 0)
                    {
                        PopupsManager.ShowToastShortTime("方案已分享到买砖宝官网");
                    }
                    else
                    {
                        PopupsManager.ShowToastShortTime("分享失败");
                    }
                }
            });
        }

        private void _ShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
        {
            if (state == ResponseState.Success)
            {
                print("share result :");
                print(MiniJSON.jsonEncode(result));
            }
            else if (state == ResponseState.Fail)
            {
                print("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
            }
            else if (state == ResponseState.Cancel)
            {
                print("cancel !");
            }
        }

        #endregion
    }
}
