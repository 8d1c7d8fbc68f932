using UnityEngine;

/// <summary>
/// Base of the game pages: sets up the page's UI (shows or hides its home button), preloads, then
/// calls PreLoadComplete.
/// </summary>
public class BasePageManager : MonoBehaviour
{
    [SerializeField]
    protected GameObject m_gameUI;

    /// <summary>
    /// Set by a subclass before base.Start; when false the home button stays hidden.
    /// </summary>
    protected bool m_showHomeBtn = true;

    protected virtual void Start()
    {
        if (m_gameUI != null)
        {
            m_gameUI.GetComponent<GameUIManager>().ShowButton(GameUIManager.HomeStr, m_showHomeBtn);
        }
        displayPreLoadTextures();
        PreLoadComplete();
    }

    protected virtual void displayPreLoadTextures()
    {
    }

    protected virtual void PreLoadComplete()
    {
    }

    protected virtual void OnDestroy()
    {
    }
}
