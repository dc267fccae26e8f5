/*
 * Shows the splash screen and loads the main scene that suits the screen shape: scene index 1 for
 * wide screens, otherwise index 2 after switching to a square splash. The splash object survives
 * the scene load so later code can remove it.
 */
using UnityEngine;
using System.Collections;
using com.sytelor;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    [SerializeField] private UIRoot _root;
    [SerializeField] private UITexture _splash;
    [SerializeField] private Texture2D _wideSplash;
    [SerializeField] private Texture2D _squareSplash;
    // Start is called before the first frame update
    void Start()
    {
        // Kept across the load and stored in Global.Splash, which Global.DestorySplash later
        // destroys and clears.
        DontDestroyOnLoad(this.gameObject);
        Global.Splash = this.gameObject;

        if (ResolutionUtility.IsWideScreen)
        {
            CoroutineManager.Excute(LoadWidthScene());
        }
        else
        {
            SetSplash();
            CoroutineManager.Excute(LoadSquareScreen());
        }
      
    }

    void SetSplash()
    {
        // 2048 by 1536 is a 4:3 layout, matching the square splash texture set below.
        _root.manualWidth = 2048;
        _root.manualHeight = 1536;
        _splash.width = 2048;
        _splash.height = 1536;
        _splash.mainTexture = _squareSplash;
    }

    IEnumerator LoadWidthScene()
    {
        AsyncOperation _asyncOperation = SceneManager.LoadSceneAsync(1);
        yield return _asyncOperation;
    }

    IEnumerator LoadSquareScreen()
    {
        AsyncOperation _asyncOperation = SceneManager.LoadSceneAsync(2);
        yield return _asyncOperation;
    }

}
