// Stand-in for the Unity project's scenes: each is built in code and holds only what the game's code looks up.
// 0 Loading, 1 the wide-screen UI, 2 the square-screen UI, 3 the login background, "Pano" the panorama viewer.
using System.Collections.Generic;
using System.Reflection;
using Lean;
using UIFrameWork;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class Scenes
    {
        public static void Register()
        {
            SceneManager.BuildList.Clear();
            SceneManager.BuildList.Add(new KeyValuePair<string, System.Action>("Loading", Loading));
            SceneManager.BuildList.Add(new KeyValuePair<string, System.Action>("Main", () => Ui(1920, 1080)));
            SceneManager.BuildList.Add(new KeyValuePair<string, System.Action>("MainSquare", () => Ui(2048, 1536)));
            SceneManager.BuildList.Add(new KeyValuePair<string, System.Action>("LoginBackground", LoginBackground));
            SceneManager.BuildList.Add(new KeyValuePair<string, System.Action>("Pano", Pano));
        }

        // Sets a serialized field, as the scene file would.
        static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static void Loading()
        {
            var root = new GameObject("Loading");
            UIRoot uiRoot = root.AddComponent<UIRoot>();
            Child(root, "Camera").AddComponent<Camera>().gameObject.AddComponent<UICamera>();
            UITexture splash = Child(root, "Splash").AddComponent<UITexture>();
            splash.mainTexture = new Texture2D(1920, 1080);
            global::Loading loading = root.AddComponent<global::Loading>();
            Set(loading, "_root", uiRoot);
            Set(loading, "_splash", splash);
            Set(loading, "_wideSplash", splash.mainTexture);
            Set(loading, "_squareSplash", new Texture2D(2048, 1536));
        }

        static void Ui(int width, int height)
        {
            var root = new GameObject("UI Root");
            root.tag = "UIRoot";
            UIRoot uiRoot = root.AddComponent<UIRoot>();
            uiRoot.manualWidth = width;
            uiRoot.manualHeight = height;
            GameObject camera = Child(root, "Camera");
            camera.AddComponent<Camera>().orthographic = true;
            camera.AddComponent<UICamera>();
            camera.layer = LayerMask.NameToLayer("UI");
            Child(root, "FixedWindowRoot");
            Child(root, "NormalWindowRoot");
            Child(root, "PopUpWindowRoot");
            root.AddComponent<WindowRoot>();
            LeanLocalization lean = new GameObject("LeanLocalization").AddComponent<LeanLocalization>();
            lean.Languages.Add("Chinese");
            lean.Languages.Add("English");
            new GameObject("RoomRoot");
        }

        static void LoginBackground()
        {
            new GameObject("LoginBackground").AddComponent<UITexture>().mainTexture = new Texture2D(1920, 1080);
        }

        static void Pano()
        {
            var camera = new GameObject("Pano Camera");
            camera.AddComponent<Camera>().fieldOfView = 90f;
            camera.AddComponent<PanoSettings>();
            camera.AddComponent<PanoramaCameraController>();
            camera.AddComponent<StereoCamera>();
        }
    }
}
