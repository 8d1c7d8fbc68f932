/*
 * Shows a transition screen: Start fades the background sprite to 0.8 alpha over m_duration
 * seconds and, after 0.2 s, loads m_nextScene in Single mode, which also unloads this scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using DG.Tweening;

public class TransitionSceneManager : MonoBehaviour {

    public GameObject m_bgSprite;
    public static string m_nextScene;

    public float m_duration = 1.0f;

    // Use this for initialization
    void Start()
    {
        m_bgSprite.GetComponent<SpriteRenderer>().DOFade(0.8f, m_duration);
        // The coroutine is started by name, so renaming GoNext breaks it without a compile error.
        StartCoroutine("GoNext");
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator GoNext()
    {
        yield return new WaitForSeconds(0.2f);
        if (!string.IsNullOrEmpty(m_nextScene))
        {
            SceneManager.LoadSceneAsync(m_nextScene, LoadSceneMode.Single);
        }
    }
}
