/*
 * Keeps one persistent manager object that applies frame-rate and multi-touch settings and tracks
 * interstitial ads through PluginManager events. When the app returns to the foreground, it raises
 * onAppResume and, in scenes at or past the banner scene index, may request an interstitial behind
 * a BlockLayer. Show and remove events adjust a shared ad counter. Update combines that counter
 * with a countdown so that a tap after an ad is sent to PluginManager as a collapse, which also
 * restores time scale and audio.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace GALVIVEX
{
    /// <summary>
    /// 全局管理器
    /// </summary>
    public class MyGlobalManager : MonoBehaviour
    {
        /// <summary>
        /// 全局静态实例
        /// </summary>
        private static MyGlobalManager m_instance;

        public int frameRate = 60;
        public bool multiTouchEnabled;
        public UnityEvent onAppResume;
        /// <summary>
        /// Number of interstitials counted as open: raised by show events, lowered by remove events
        /// and zeroed when a tap is treated as a collapse.
        /// </summary>
        int _ads;
        /// <summary>
        /// Countdown that loses 0.01 per frame. It is set to 3 when an ad shows, so taps are
        /// ignored for 300 frames, about 5 seconds at 60 fps.
        /// </summary>
        float _canClickTime;
        /// <summary>
        /// 全局访问入口
        /// </summary>
        public static MyGlobalManager Instance
        {
            get
            {
                // Unity's bool test also treats a destroyed instance as missing. AddComponent runs
                // Awake at once, which stores the new component in m_instance, so the returned
                // component is the singleton.
                if (!m_instance)
                {
                    GameObject gameObject = new GameObject("[GlobalManager]");
                    return gameObject.AddComponent<MyGlobalManager>();
                }
                return m_instance;
            }
        }

        private void Awake()
        {
            // A later copy, such as one placed in a reloaded scene, destroys its own GameObject so
            // only the first survives scene loads.
            if (m_instance)
            {
                Destroy(gameObject);
            }
            else
            {
                name = "[GlobalManager]";
                m_instance = this;
                DontDestroyOnLoad(gameObject);

                Application.targetFrameRate = frameRate;
                Input.multiTouchEnabled = multiTouchEnabled;
            }
        }

        void Start()
        {
            PluginManager.Instance.OnAdsWillRemoveHandler += OnAdsRemoveHandler;
            PluginManager.Instance.OnAdsShowHandler += OnAdsShowHandler;
        }

        /// <summary>
        /// App从启动状态转为前台时会触发此函数 可在此函数中检测游戏状态来选择激励视频广告展示时机 
        /// </summary>
        void OnApplicationWillEnterForeground()
        {
            if (onAppResume != null)
            {
                onAppResume.Invoke();
            }
            if (!PluginManager.Instance.IsAdRemovedByIAP) //广告未被下架
            {
                // buildIndex > showBannerSceneIdx - 1 means the active scene is at or above that
                // index. With index 2, scenes 0 and 1 never request an ad here.
                if (SceneManager.GetActiveScene().buildIndex > PluginManager.Instance.showBannerSceneIdx - 1 && !PluginManager.Instance.isIap && !PluginManager.Instance.CheckScreenAdIsShowed())//不同游戏场景可能有所不同 请酌情设置
                {
                    Debug.Log("OnApplicationWillEnterForeground: will show interstitial.");
                    BlockLayer.Show();
                    RemoveNativeBlack();
                    if (!PluginManager.Instance.adsPlugin.ShowAd(2722))
                    {
                        BlockLayer.Remove(0f);
                        Debug.Log("showad===================false");
                    }
                    else
                    {
                        BlockLayer.Remove(0f);
                        Debug.Log("showad===================true");
                    }
                }

            }
            RemoveNativeBlack();
        }

        void OnAdsShowHandler(AdType type)
        {
            if (type == AdType.INTERSTITIAL || type == AdType.INTERSTITIALVIDEO)
            {
                _ads++;
                _canClickTime = 3;
                print("Ads>>" + _ads);
            }
        }

        void OnAdsRemoveHandler(AdType type)
        {
            if (type == AdType.INTERSTITIAL || type == AdType.INTERSTITIALVIDEO)
            {
                _ads--;
                print("Ads>>" + _ads);
                BlockLayer.Remove(0f);
                RemoveNativeBlack();
            }
        }
        
        void Update()
        {
            _canClickTime -= 0.01f;
            // A press counts only once the countdown has gone below zero and at least one ad is
            // counted as open.
            if (_canClickTime < 0 && _ads > 0 && Input.GetMouseButtonDown(0))
            {
                print("Ads>> click");
                PluginManager.Instance.OnInterstitialRewardAction = null;
                // Invokes OnAdsCollapsed on PluginManager's GameObject with an ad_type payload
                // that matches the ad id passed to ShowAd.
                PluginManager.Instance.SendMessage("OnAdsCollapsed", "{\"ad_type\":\"2722\"}");
                _ads = 0;
                // Resumes game time and audio in case the ad flow had paused them.
                Time.timeScale = 1;
                AudioListener.pause = false;
            }
        }



        public void SendEnterGame()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // Calls sendEnterGame on the current Android activity through JNI, and does
                // nothing on other platforms. The using blocks release the Java references.
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        jo.Call("sendEnterGame");
                    }
                }
            }
        }

        public void RemoveNativeBlack()
        {
            if (Application.platform == RuntimePlatform.Android)
            {              
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
            }
        }

    }
}
