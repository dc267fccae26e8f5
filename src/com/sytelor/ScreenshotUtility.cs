/*
 * Captures images of the rendered scene as Texture2D objects, optionally saving them to disk as
 * JPG or PNG. The IEnumerator methods are coroutines that first wait for the end of the frame, so
 * rendering is complete before pixels are read. CaptureScreenWithoutUI and
 * CaptureScreenWithUICamera are plain entry points that start CaptureAreaFromCameras or
 * CaptureAreaFromCamera through CoroutineManager.Excute. CubmapGenerator drives
 * CaptureAreaFromCameras six times to build the faces of a cube panorama. The area captures hand
 * the texture to the callback when one is given and destroy it otherwise, so a callback takes
 * ownership of what it receives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Rendering;

namespace com.sytelor
{
    public sealed class ScreenshotUtility
    {
        /// <summary>
        /// unity4.5以下手机截屏不能超过屏幕范围
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="superSize"></param>
        /// <returns></returns>
        public static IEnumerator CaptureScreen(string path, Action<Texture2D> callback = null, int superSize = 0)
        {
            yield return new WaitForEndOfFrame();
            // An earlier file at the same path is removed first. Otherwise the wait loop below
            // could see the old file and read it before the new screenshot is written.
            if (File.Exists(path))
                File.Delete(path);
            Application.CaptureScreenshot(path, superSize); //伸缩倍数：屏幕X伸缩倍数，superSize=0/1则放大倍数为1
            if (callback != null)
            {
                //截图文件稍后才写入，等文件写好再读取
                while (!File.Exists(path))
                    yield return null;
                //load screen shot
                byte[] datas = File.ReadAllBytes(path);
                // The expected size is the screen size, multiplied by superSize when that is above
                // 1. LoadImage then resizes the texture to the size stored in the file anyway.
                int width = Screen.width;
                int height = Screen.height;
                if (superSize > 1)
                {
                    width *= superSize;
                    height *= superSize;
                }
                Texture2D tex2D = new Texture2D(width, height, TextureFormat.RGB24, false);
                tex2D.LoadImage(datas);

                callback(tex2D);
            }
        }

        /// <summary>
        /// unity4.5以下手机截屏不能超过屏幕范围
        /// </summary>
        /// <param name="path"></param>
        /// <param name="rect"></param>
        /// <param name="isSave"></param>
        /// <param name="callback"></param>
        /// <param name="superSize">superSize=0/1则放大倍数为1</param>
        /// <param name="imageFormat"></param>
        /// <returns></returns>
        public static IEnumerator CaptureArea(string path, Rect rect, bool isSave = false, Action<Texture2D> callback = null, int superSize = 0, ImageFormatType imageFormat = ImageFormatType.JPG)
        {
            yield return new WaitForEndOfFrame();
            // With no render texture active at the end of the frame, ReadPixels copies rect from
            // the screen's back buffer into the bottom-left of the new texture. That texture's
            // size is rect's size rounded down.
            Texture2D tex2D = new Texture2D(Mathf.FloorToInt(rect.width), Mathf.FloorToInt(rect.height), TextureFormat.RGB24, false);
            tex2D.ReadPixels(rect, 0, 0);
            tex2D.Apply();
            if (superSize > 1)
            {
                // The back buffer holds only the screen, so the area read is enlarged afterwards.
                TextureScale.Bilinear(tex2D, tex2D.width * superSize, tex2D.height * superSize);
            }
            if (isSave)
            {
                // JPG is written at quality 100; PNG and any other format value fall through to
                // PNG.
                switch (imageFormat)
                {
                    case ImageFormatType.JPG:
                        File.WriteAllBytes(path, tex2D.EncodeToJPG(100));
                        break;
                    case ImageFormatType.PNG:
                    default:
                        File.WriteAllBytes(path, tex2D.EncodeToPNG());
                        break;
                }
            }
            // A given callback keeps the texture and must destroy it; without one, the texture is
            // freed here.
            if (callback != null)
            {
                callback(tex2D);
            }
            else
            {
                GameObject.Destroy(tex2D);
            }
        }

        /// <summary>
        /// 截取不含UI的场景画面
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="resetView">是否重置视角</param>
        public static void CaptureScreenWithoutUI(Action<Texture2D> callback, bool resetView = false)
        {
            // All cameras except the UI camera are captured, so the image shows the scene without
            // the interface. The list is built from Camera.allCameras, so removing the UI camera
            // from it affects only this capture.
            List<Camera> cameras = new List<Camera>(Camera.allCameras);
            cameras.Remove(UICamera.mainCamera);

            // Without a current room scene, the capture is treated as wide screen and no camera is
            // reset. With one, the room's is_pano value decides whether CaptureAreaFromCameras
            // crops to 4:3.
            bool isWideness = true;

            if (AppConfig.CurrentRoomSceneInstance != null)
            {
                isWideness = AppConfig.CurrentRoomSceneInstance.is_pano;
                if (resetView)
                {
                    // Every remaining camera gets the main camera's original rotation and field of
                    // view. The position is restored only when the room does not support panorama
                    // sharing.
                    cameras.ForEach(delegate (Camera cam)
                    {
                        //重置相机的FOV,前提是当前视角支持共享
                        if (!AppConfig.CurrentRoomSceneInstance.IsSupportPanoShare())
                        {
                            cam.transform.localPosition = AppConfig.CurrentRoomSceneInstance.GetMainCameraOrignalPosition();
                        }
                        cam.transform.localEulerAngles = AppConfig.CurrentRoomSceneInstance.GetMainCameraOrignalRotation();
                        cam.fieldOfView = AppConfig.CurrentRoomSceneInstance.GetMainCameraOrignalFOV();
                    });
                }
            }

            Rect rect = new Rect(0, 0, Screen.width, Screen.height);
            // The capture runs as a coroutine, so this method returns at once and callback
            // receives the texture after the end of the frame. With path null and isSave false,
            // nothing is written to disk.
            CoroutineManager.Excute(ScreenshotUtility.CaptureAreaFromCameras(null, cameras, rect, false, callback, 0, ImageFormatType.JPG, isWideness));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="path"></param>
        /// <param name="cameras"></param>
        /// <param name="rect"></param>
        /// <param name="isSave"></param>
        /// <param name="callback"></param>
        /// <param name="superSize">superSize=0/1则放大倍数为1</param>
        /// <param name="imageFormat"></param>
        /// <param name="isWidescreen">是否宽屏</param>
        /// <returns></returns>
        public static IEnumerator CaptureAreaFromCameras(string path, List<Camera> cameras, Rect rect, bool isSave = false, Action<Texture2D> callback = null, int superSize = 0, ImageFormatType imageFormat = ImageFormatType.JPG, bool isWidescreen = true)
        {
            yield return new WaitForEndOfFrame();
            // superSize enlarges only the width and height of the area and keeps its origin. A
            // 1920 × 1080 rect with superSize 2 renders into a 3840 × 2160 texture.
            if (superSize > 1)
            {
                rect = new Rect(rect.x, rect.y, rect.width * superSize, rect.height * superSize);
            }

            // Sorting by depth in place makes the cameras render into the shared texture in the
            // same order as on screen, with later ones drawing over earlier ones. The caller's
            // list is reordered too.
            cameras.Sort((Camera x, Camera y) => x.depth.CompareTo(y.depth));

            // All cameras render into one RenderTexture of the area's size rather than to the
            // screen. This lets superSize go beyond the screen resolution, and any camera not in
            // the list is left out of the image.
            RenderTexture rt = new RenderTexture(Mathf.FloorToInt(rect.width), Mathf.FloorToInt(rect.height), 24);
            rt.useMipMap = false;
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) //针对Windows平台解决画面锯齿问题
            {
                rt.antiAliasing = 4;
            }
            for (int i = 0; i < cameras.Count; i++)
            {
                cameras[i].targetTexture = rt;
                cameras[i].Render();
            }

            // Making rt active points the following ReadPixels at it instead of at the screen.
            RenderTexture.active = rt;

            //非宽屏，需要校正前面渲染截取的分辨率(2D设计采用2560 X 1600, 宽高比为8:5=1.6)
            if (!isWidescreen)
            {
                // Crops a centred 4:3 area at screen height; on 1920 × 1080 the width is 1440
                // and the offset is (1920 − 1440) / 2 = 240.
                float width = Screen.height * 1.333333f;
                float delt = (Screen.width - width) * 0.5f;//注意：不能因此而导致截取到白屏，因为非宽屏白屏区域恰好是被显示区的两倍
                rect = new Rect(delt, 0, width, Screen.height);
            }

            Texture2D tex2D = new Texture2D(Mathf.FloorToInt(rect.width), Mathf.FloorToInt(rect.height), TextureFormat.RGB24, false);
            tex2D.ReadPixels(rect, 0, 0);
            tex2D.Apply();
            // Cameras are pointed back at the screen and the active render texture is cleared
            // before rt is destroyed, so no camera is left drawing into a freed texture.
            for (int i = 0; i < cameras.Count; i++)
            {
                cameras[i].targetTexture = null;
            }
            RenderTexture.active = null;
            GameObject.Destroy(rt);

            if (isSave)
            {
                switch (imageFormat)
                {
                    case ImageFormatType.JPG:
                        File.WriteAllBytes(path, tex2D.EncodeToJPG(100));
                        break;
                    case ImageFormatType.PNG:
                    default:
                        File.WriteAllBytes(path, tex2D.EncodeToPNG());
                        break;
                }
            }

            // As in CaptureArea, the callback takes ownership of tex2D; without one, it is
            // destroyed.
            if (callback != null)
            {
                callback(tex2D);
            }
            else
            {
                GameObject.Destroy(tex2D);
            }
        }

        /// <summary>
        /// 在UICamera半径范围内截取图片，半径为左上角和右下角的差值绝对值
        /// </summary>
        /// <param name="leftTop"></param>
        /// <param name="rightBottom"></param>
        /// <param name="callback"></param>
        /// <param name="isHD">是否高清</param>
        public static void CaptureScreenWithUICamera(Vector3 leftTop, Vector3 rightBottom, Action<string, Texture2D> callback, bool isHD)
        {
            // Every call writes to the same Screenshot.jpg in the screenshot directory, replacing
            // the previous file. The same path is passed to callback together with the texture.
            string path = AppConfig.ScreenshotDirectory + "Screenshot.jpg";
            // HD doubles the captured pixel size; 0 leaves it at 1 ×.
            int superSize = isHD ? 2 : 0;
            //下面的参数根据设计的UI图片像素大小*倍数*比例关系提供
            UIRoot root = UIRoot.list == null ? GameObject.Find("UI Root").GetComponent<UIRoot>() : UIRoot.list[0];
            int uiRootHeight = root.manualHeight;
            CoroutineManager.Excute(ScreenshotUtility.CaptureAreaFromCamera(path, UICamera.mainCamera, leftTop, rightBottom, uiRootHeight, true, (tex2D) =>
            {
                if (callback != null)
                {
                    callback(path, tex2D);
                }
            }, superSize, ImageFormatType.JPG));
        }

        /// <summary>
        /// 按照指定的像素尺寸截取图片
        /// </summary>
        /// <param name="path"></param>
        /// <param name="camera"></param>
        /// <param name="leftTop"></param>
        /// <param name="rightBottom"></param>
        /// <param name="referHeight">参考高度，越小图片尺寸越大,如果是进行图片尺寸变换，一般设置为UI设计图片的分辨率的高度,常设视口高度</param>
        /// <param name="isSave"></param>
        /// <param name="callback"></param>
        /// <param name="superSize"></param>
        /// <param name="imageFormat"></param>
        /// <returns></returns>
        public static IEnumerator CaptureAreaFromCamera(string path, Camera camera, Vector3 leftTop, Vector3 rightBottom, int referHeight, bool isSave = false, Action<Texture2D> callback = null, int superSize = 0, ImageFormatType imageFormat = ImageFormatType.JPG)
        {
            yield return new WaitForEndOfFrame();
            // scaleHeight is the area's height as a fraction of referHeight. With corners at y =
            // 400 and y = −400 and referHeight 1600, it is 0.5, which halves the capture camera's
            // orthographic size so its view spans just that area.
            float scaleHeight = Mathf.Abs(leftTop.y - rightBottom.y) / referHeight;

            // A temporary camera copies the source camera's placement and settings under the same
            // parent, then is centred between the two corners. The corners are therefore taken as
            // local positions in that parent, and the source camera itself is not changed.
            Camera cam = new GameObject("Capture Camera").AddComponent<Camera>();
            cam.transform.SetParent(camera.transform.parent);
            cam.transform.localRotation = camera.transform.localRotation;
            cam.transform.localScale = camera.transform.localScale;
            cam.transform.localPosition = new Vector3(leftTop.x + rightBottom.x, leftTop.y + rightBottom.y) * 0.5f;
            //截取的图像尺寸就等于相机尺寸
            cam.clearFlags = camera.clearFlags;
            cam.cullingMask = camera.cullingMask;
            cam.orthographic = camera.orthographic;
            cam.orthographicSize = camera.orthographicSize * scaleHeight;
            cam.nearClipPlane = camera.nearClipPlane;
            cam.farClipPlane = camera.farClipPlane;
            cam.rect = camera.rect;
            cam.depth = -10;

            //截取的画面宽度最大为 8192*8192 目前使用的纹理最大支持尺寸
            Rect rect = new Rect(leftTop.x, leftTop.y, Mathf.Abs(rightBottom.x - leftTop.x), Math.Abs(leftTop.y - rightBottom.y));
            if (superSize > 1)
            {
                rect = new Rect(rect.x, rect.y, rect.width * superSize, rect.height * superSize);
            }

            var w = rect.width;
            var h = rect.height;
            // Areas over 8192 pixels wide or high are shrunk to that limit with the aspect ratio
            // kept: 10000 × 5000 becomes 8192 × 4096.
            if (w > 8192)
            {
                rect.width = 8192;
                rect.height = h * 8192 / w;
            }
            else if (h > 8192)
            {
                rect.width = w * 8192 / h;
                rect.height = 8192;
            }
            RenderTexture rt = new RenderTexture(Mathf.FloorToInt(rect.width), Mathf.FloorToInt(rect.height), 24);
            rt.useMipMap = false;
            cam.targetTexture = rt;
            cam.Render();

            RenderTexture.active = rt;
            Texture2D tex2D = new Texture2D(Mathf.FloorToInt(rect.width), Mathf.FloorToInt(rect.height), TextureFormat.RGB24, false);
            // The render texture holds only the area, so the rect is moved to start at 0,0. A 400
            // × 300 rect gets centre (200, 150), which puts x and y at 0 and keeps its size.
            rect.center = new Vector2(rect.width, rect.height) * 0.5f;
            tex2D.ReadPixels(rect, 0, 0);
            tex2D.Apply();
            cam.targetTexture = null;
            RenderTexture.active = null;
            GameObject.Destroy(rt);

            if (isSave)
            {
                switch (imageFormat)
                {
                    case ImageFormatType.JPG:
                        File.WriteAllBytes(path, tex2D.EncodeToJPG(100));
                        break;
                    case ImageFormatType.PNG:
                    default:
                        File.WriteAllBytes(path, tex2D.EncodeToPNG());
                        break;
                }
            }

            if (callback != null)
            {
                callback(tex2D);
            }
            else
            {
                GameObject.Destroy(tex2D);
            }

            // The temporary camera is destroyed last, after the texture has been read and handed
            // on.
            GameObject.Destroy(cam.gameObject);
        }

        /// <summary>
        /// Holds one camera's field of view and local rotation, so CubmapGenerator can restore them
        /// after turning the camera to the six cube directions.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct CameraData
        {
            public CameraData(float fieldOfView, Vector3 localEulerAngles)
                : this()
            {
                FieldOfView = fieldOfView;
                LocalEulerAngles = localEulerAngles;
            }

            public float FieldOfView { get; private set; }

            public Vector3 LocalEulerAngles { get; private set; }
        }

        /// <summary>
        /// 全景图生产,切图：0[Right],1[Left],2[Up],3[Down],4[Front],5[Back]
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="onProgress">截图进度 进度范围：[0-1]</param>
        /// <param name='isCache'>是否缓存,如果为true，则将截图存储到本地</param>
        /// <param name='imageSize'>截图尺寸 [ 64|128|256|512|1024 ]</param>
        /// <returns></returns>
        public static IEnumerator CubmapGenerator(Action<List<KeyValuePair<string, Texture2D>>> callback, Action<float> onProgress = null, bool isCache = false, int imageSize = 1024)
        {
            // With neither a callback nor caching there is nothing to deliver, so the coroutine
            // ends before touching any camera.
            if (callback == null && !isCache)
            {
                yield break;
            }

            List<Camera> cameras = new List<Camera>(Camera.allCameras);
            cameras.Remove(UICamera.mainCamera);//不能将UI渲染上去了,同时场景摄像机倍染完毕也不要被销毁

            // camDatas[i] matches cameras[i], and the restore loop below relies on that index
            // pairing. The UI camera is excluded, so it neither appears in the faces nor has its
            // settings changed.
            CameraData[] camDatas = new CameraData[cameras.Count];//保存摄像机具体内容数据
            for (int i = 0; i < cameras.Count; i++)
            {
                Camera cam = cameras[i];
                camDatas[i] = new CameraData(cam.fieldOfView, cam.transform.localEulerAngles);
                // 90° is the angle one cube face spans when seen from the cube's centre; the faces
                // are rendered as imageSize × imageSize squares.
                cam.fieldOfView = 90;//统一摄像机的视场角
                PanoramaCameraController pcc = cam.transform.GetComponent<PanoramaCameraController>();//需要禁用掉控制器
                if (pcc != null)
                {
                    // Disabling the PanoramaCameraController keeps it from running while the
                    // cameras are turned to each face.
                    pcc.enabled = false;
                }
            }

            // imageNames[k] and direction[k] describe the same face, in the order Right, Left, Up,
            // Down, Front, Back. The Euler angles are pitch then yaw, so Up is a −90° pitch.
            string[] imageNames = new string[] { "Right", "Left", "Up", "Down", "Front", "Back" };
            Vector3[] direction = new Vector3[]{
                new Vector3(0f, 90f),//right
                new Vector3(0f, -90f),//left
                new Vector3(-90f, 0f),//up
                new Vector3(90f, 0f),//down
                new Vector3(0f, 0f),//front
                new Vector3(0f, 180f)//back
            };
            Rect rect = new Rect(0, 0, imageSize, imageSize);//纹理尺寸越大越清晰

            #region  具体的算法实现 
            List<KeyValuePair<string, Texture2D>> panoramaList = new List<KeyValuePair<string, Texture2D>>();
            for (int orientation = 0; orientation < direction.Length; orientation++)
            {
                for (int i = 0; i < cameras.Count; i++)
                {
                    // World rotations are set, so every camera looks the same way whatever its
                    // parent's orientation.
                    cameras[i].transform.eulerAngles = direction[orientation];
                }

                string filename = imageNames[orientation] + ".jpg";
                string path = Path.Combine(AppConfig.ScreenshotDirectory, filename);
                // When isCache is true, each face is saved as its face name plus .jpg in the
                // screenshot directory. A callback is always given here, so CaptureAreaFromCameras
                // never destroys the face textures, and panoramaList owns them.
                yield return ScreenshotUtility.CaptureAreaFromCameras(path, cameras, rect, isCache, delegate (Texture2D tex2D)
                {
                    panoramaList.Add(new KeyValuePair<string, Texture2D>(filename, tex2D));
                });
                if (onProgress != null)
                {
                    // Progress counts finished faces out of six: after the third face it is 3 / 6
                    // = 0.5.
                    float progress = (orientation + 1) / (float)direction.Length;
                    onProgress(progress);
                }
            }

            //重置操作
            for (int i = 0; i < cameras.Count; i++)
            {
                // Field of view and local rotation are restored from the saved data, and each
                // camera's controller is then enabled.
                Camera cam = cameras[i];
                cam.fieldOfView = camDatas[i].FieldOfView;
                cam.transform.localEulerAngles = camDatas[i].LocalEulerAngles;
                PanoramaCameraController pcc = cam.transform.GetComponent<PanoramaCameraController>();//启用控制器
                if (pcc != null)
                {
                    pcc.enabled = true;
                }
            }

            // The callback receives the six textures keyed by file name and must free them.
            // Without a callback, the textures were needed only for the cached files and are
            // destroyed here.
            if (callback != null)
            {
                callback(panoramaList);
            }
            else
            {
                panoramaList.ForEach(kvp => GameObject.Destroy(kvp.Value));
            }
            #endregion
        }
    }
}
