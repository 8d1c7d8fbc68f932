using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene change through the "LoadingScene" prefab: it outlives the old scene, shows the loading
/// overlay if asked, loads nextScene after delay, lets the new page take the overlay down, then
/// removes itself.
/// </summary>
public class LoadingScene : MonoBehaviour
{
    public float delay;
    public bool isAutoLoad = true;
    public bool IsShowLoading = true;
    public string nextScene;
    [SerializeField]
    private Loading m_loading;

    public event Action OnRemoved;

    public IEnumerator ShowLoading()
    {
        DontDestroyOnLoad(gameObject);
        if (IsShowLoading && m_loading != null)
        {
            m_loading.gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(delay);
        if (isAutoLoad)
        {
            yield return SceneManager.LoadSceneAsync(nextScene);
        }
        // The new page's Start runs first and may take the overlay down itself.
        yield return null;
        if (m_loading != null && Loading.current == m_loading)
        {
            m_loading.Remove();
        }
        Destroy(gameObject);
        if (OnRemoved != null)
        {
            OnRemoved();
        }
    }
}
