/*
 * Plays the optional background clip and registers a callback with the plugin manager's network
 * check; when that callback fires, a coroutine waits five seconds, shows an ad unless ads were
 * removed by purchase, and then loads the home scene. Disabling the object stops all audio, but
 * only if this scene started music.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LaunchScene : MonoBehaviour
{
    public AudioClip bg;
    
    void Awake()
    {
        // Clears both the colour and depth buffers to white in Awake, before Start runs.
        GL.Clear (true, true, Color.white);
    }

    void Start()
    {
        if (bg)
        {
            AudioManager.Instance.PlayMusic(bg);
        }

        // The scene change waits for this callback and ignores its argument; each time the
        // callback fires, another delayed load starts.
        PluginManager.Instance.AddNetworkCheckCallBack((obj) =>
        {
            Debug.Log("==========================receive ads callback=====================");
            Debug.Log("==========================receive ads callback!!!!=====================");
            StartCoroutine(delayReplaceScene(MySceneManager.HomeScene, 5.0f));
        });
    }

    void ShowAD()
    {
        if (!PluginManager.Instance.IsAdRemovedByIAP)
        {
            Debug.Log("==========================blockreadylayershow!!!!=====================");
            BlockLayer.Show();

            Debug.Log("==========================blocklayershow!!!!=====================");
            // The return value only decides whether the screen is cleared to black first; the
            // block layer is removed in both branches.
            if (PluginManager.Instance.adsPlugin.ShowAd(2722))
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

    /// <summary>
    /// Waits `delay` seconds of scaled time, then shows the ad, then loads. With `transition` true,
    /// the target is handed over through TransitionSceneManager.m_nextScene and TransitionScene is
    /// loaded additively. Start uses the default false, so the home scene replaces this one.
    /// </summary>
    IEnumerator delayReplaceScene(string nextScene, float delay, bool transition = false)
    {
        Debug.Log("==========================enter ReplaceScene!!!!=====================" + delay);
        yield return new WaitForSeconds(delay);
        Debug.Log("==========================leave ReplaceScene!!!!=====================" + delay);
        ShowAD();
        Debug.Log("==========================ready ReplaceScene!!!!=====================");
        if (transition)
        {
            TransitionSceneManager.m_nextScene = nextScene;
            SceneManager.LoadSceneAsync("TransitionScene", LoadSceneMode.Additive);
        }
        else
        {
            Debug.Log("==========================start ReplaceScene!!!!=====================");
            SceneManager.LoadSceneAsync(nextScene);
        }
    }

    void OnDisable()
    {
        // The `bg` check pairs the stop with the PlayMusic call in Start.
        if (bg)
        {
            AudioManager.Instance.StopAll();
        }
    }

    void Update()
    {
		
    }
}
