/*
 * Loads and replaces Unity scenes from one persistent component reached through Instance.
 * ReplaceScene clears guides and may show an ad. It then loads the target directly in Single mode,
 * or through an additive transition scene that does the final load. replaceSceneNoAds instead
 * hands the load to a LoadingScene prefab and reports the scene through EventHelper. Delays run as
 * coroutines on this object, which survives scene loads, so a pending delayed load is not cut off
 * by the scene it replaces.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
public class MySceneManager : MonoBehaviour {
    public const string EVENT_REPLACE_SCENE = "event_replace_scene";
    public const string HomeScene = "0_1_HomeScene";
    public const string ChooseScene = "0_3_ChooseScene";
    public const string StoryScene = "0_2_TakePhotoScene";
    public const string LoadingPage = "LoadingPage";
    public const string ServeScene = "0_4_ServeScene";
    public const string PopCornScene = "1_1_PopCornScene";
    public const string WaffleScene = "1_2_WaffleScene";
    public const string IceCreamScene = "1_3_IceCreamScene";
    public const string FrappuccinoScene = "1_4_FrappuccinoScene";
    public const string HotDogScene = "1_5_HotDogScene";
    private static MySceneManager m_instance;
    /// <summary>
    /// When no instance exists, the new holder's Awake runs inside AddComponent and sets
    /// m_instance, so later calls return that same component.
    /// </summary>
    public static MySceneManager Instance {
        get {
            if (m_instance == null) {
                GameObject holder = new GameObject("[MySceneManager]");
                return holder.AddComponent<MySceneManager>();
            } else {
                return m_instance;
            }
        }
    }
    /// <summary>
    /// A second copy destroys its whole GameObject so only the first instance survives, and that
    /// one is kept across scene loads.
    /// </summary>
    void Awake() {
        if (m_instance != null) {
            Destroy(gameObject);
            return;
        }
        m_instance = this;
        DontDestroyOnLoad(gameObject);
    }
    public void UnloadScene(string nextScene) {
        SceneManager.UnloadSceneAsync(nextScene);
    }
    /// <summary>
    /// Loads additively on top of the current scenes; UnloadScene removes such a scene again by
    /// name.
    /// </summary>
    public void PushScene(string nextScene, float delay = 0f) {
        if(delay > 0)
        {
            StartCoroutine(delayPushScene(nextScene, delay));
        }
        else
        {
            SceneManager.LoadSceneAsync(nextScene, LoadSceneMode.Additive);
        }
    }

    private IEnumerator delayPushScene(string nextScene, float delay)
    {
        yield return new WaitForSeconds(delay);
        SceneManager.LoadSceneAsync(nextScene, LoadSceneMode.Additive);
    }

    /// <summary>
    /// For example, ReplaceScene(HomeScene, 0, true) on Android becomes delay 1, so the ad shows
    /// and HomeScene loads 1 s later; on other platforms the ad shows and the load starts at once.
    /// </summary>
    public void ReplaceScene(string nextScene, float delay = 0, bool isShowAd = false, bool transition = false)
    {
        GuideManager.Instance.RemoveAllGuides();

        if (isShowAd && Application.platform == RuntimePlatform.Android)
            delay += 1;

        if (delay > 0)
        {
            StartCoroutine(delayReplaceScene(nextScene, delay, isShowAd, transition));
        }
        else
        {
            if (isShowAd)
            {
                ShowAD();
            }
            if (transition)
            {
                // The static field is set before the transition scene loads because
                // TransitionSceneManager reads it in its own delayed coroutine.
                TransitionSceneManager.m_nextScene = nextScene;
                SceneManager.LoadSceneAsync("TransitionScene", LoadSceneMode.Additive);
            }
            else
            {
                SceneManager.LoadSceneAsync(nextScene, LoadSceneMode.Single);
            }
        }
    }
    /// <summary>
    /// The ad is shown before the wait, so the extra second added on Android runs while the ad is
    /// up; the (string, float, ...) argument order is what picks this overload.
    /// </summary>
    private IEnumerator delayReplaceScene(string nextScene, float delay, bool isShowAd = false, bool transition = true)
    {
        if (isShowAd)
        {
            ShowAD();
        }
        yield return new WaitForSeconds(delay);
        if(transition)
        {
            TransitionSceneManager.m_nextScene = nextScene;
            SceneManager.LoadSceneAsync("TransitionScene", LoadSceneMode.Additive);
        }
        else
        {
            SceneManager.LoadSceneAsync(nextScene, LoadSceneMode.Single);
        }
    }

    public void replaceSceneNoAds(string nextScene, bool showLoading = true, float delay = 0)
    {
        Effect.DisAppearUI();
        if (delay > 0)
        {
            // Passing a bool second selects the (string, bool, float) overload below rather than
            // the ad one.
            StartCoroutine(delayReplaceScene(nextScene, showLoading, delay));
        }
        else
        {
            doReplaceScene(nextScene, showLoading);
        }
    }

    private IEnumerator delayReplaceScene(string nextScene, bool showLoading, float delay)
    {
        yield return new WaitForSeconds(delay);
        doReplaceScene(nextScene, showLoading);
        EventHelper.sendEventByScene(nextScene);
    }

    /// <summary>
    /// Broadcasts EVENT_REPLACE_SCENE first, then lets a LoadingScene instance do the load after
    /// 0.5 s; the coroutine runs on that instance, and its OnRemoved callback reports the scene to
    /// EventHelper.
    /// </summary>
    private void doReplaceScene(string nextScene, bool showLoading)
    {
        Messenger.DispatchEvent(EVENT_REPLACE_SCENE);
        GameObject loading     = Instantiate(Resources.Load<GameObject>("LoadingScene"));
        LoadingScene autoLoad = loading.GetComponent<LoadingScene>();
        autoLoad.delay         = 0.5f;
        autoLoad.isAutoLoad    = true;
        autoLoad.IsShowLoading = showLoading;
        autoLoad.nextScene     = nextScene;
        autoLoad.StartCoroutine(autoLoad.ShowLoading());
        autoLoad.OnRemoved += () =>
        {
            EventHelper.sendEventByScene(nextScene);
        };
    }

    /// <summary>
    /// Skipped when ads were removed by purchase; BlockLayer covers the screen during the ShowAd
    /// call and is removed whether or not it reports success, with the frame cleared to black on
    /// success.
    /// </summary>
    private void ShowAD()
    {
        if(!PluginManager.Instance.IsAdRemovedByIAP)
        {
            Debug.Log("==========================blockreadylayershow!!!!=====================");
            BlockLayer.Show();
            Debug.Log("==========================blocklayershow!!!!=====================");
            if (PluginManager.Instance.adsPlugin.ShowAd(2722) == true)
            {
                GL.Clear(true, true, Color.black);
                BlockLayer.Remove(0);
            }
            else
            {
                BlockLayer.Remove(0);
            }
            Debug.Log("==========================blocklayerRemove!!!!=====================");
        }
    }
}
