using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// Base of every step. The steps are sibling objects under the module controller; InitSteps hands
/// each one the step list, and goStep switches from this step to another by its index.
/// Steps declare their own private Start and Update, so this class declares neither.
/// </summary>
public class StepBase : MonoBehaviour
{
    protected System.Action _nextButtonClick;
    protected System.Action _moveinEndAction;
    protected System.Action _moveoutEndAction;

    protected MenuLayer menuLayer;

    [SerializeField]
    protected string itemsortingLayerName = "Item";
    [SerializeField]
    protected string frontsortingLayerName = "Front";

    /// <summary>
    /// Counter for the eat steps' InitCount.
    /// </summary>
    protected int m_initCount = 0;

    GameObject[] m_steps;
    int m_stepIndex = -1;
    bool m_isStepEnd;

    Dictionary<GameObject, float> m_shadowAlpha = new Dictionary<GameObject, float>();

    /// <summary>
    /// Called by ModuleBase.InitSteps.
    /// </summary>
    internal void InitStep(MenuLayer layer, GameObject[] steps, int index)
    {
        menuLayer = layer;
        m_steps = steps;
        m_stepIndex = index;
    }

    protected virtual void OnEnable()
    {
        Messenger.AddListener(GameUIManager.EVENT_CLICK_NEXT_BTN, OnNextButtonClick);
    }

    protected virtual void OnDisable()
    {
        Messenger.RemoveListener(GameUIManager.EVENT_CLICK_NEXT_BTN, OnNextButtonClick);
    }

    void OnNextButtonClick()
    {
        if (_nextButtonClick != null)
        {
            _nextButtonClick();
        }
    }

    /// <summary>
    /// Marks the step done and shows Next. It may run more than once. The first end of the
    /// module's last step counts the dish as finished for the rate prompt.
    /// </summary>
    protected virtual void StepEnd()
    {
        if (!m_isStepEnd)
        {
            m_isStepEnd = true;
            if (m_steps != null && m_stepIndex == m_steps.Length - 1)
            {
                UnlockManager.instance.SaveLvCompleteCount();
            }
        }
        Messenger.DispatchEvent(GameUIManager.EVENT_SHOW_NEXT_BTN);
    }

    /// <summary>
    /// Leaves this step and activates the step at that index of the module's step names.
    /// </summary>
    protected void goStep(int index)
    {
        hideNextButton();
        GameObject next = m_steps[index];
        gameObject.SetActive(false);
        next.SetActive(true);
    }

    /// <summary>
    /// Activates go, puts it offsetX to the side of where it is now and slides it back there, then
    /// runs the _moveinEndAction set at the time of the call.
    /// </summary>
    protected void Movein(GameObject go, float duration = 0.8f, float offsetX = 10f, Vector3 extra = default(Vector3))
    {
        System.Action endAction = _moveinEndAction;
        Vector3 target = go.transform.position + extra;
        go.SetActive(true);
        go.transform.position = target + new Vector3(offsetX, 0, 0);
        go.transform.DOMove(target, duration).OnComplete(() =>
        {
            if (endAction != null)
            {
                endAction();
            }
        });
    }

    protected void JumpMovein(GameObject go, float jumpPower)
    {
        System.Action endAction = _moveinEndAction;
        Vector3 target = go.transform.position;
        go.SetActive(true);
        go.transform.position = target + new Vector3(10f, 0, 0);
        go.transform.DOJump(target, jumpPower, 1, 1f).OnComplete(() =>
        {
            if (endAction != null)
            {
                endAction();
            }
        });
    }

    /// <summary>
    /// Slides go along x by offsetX (a signed distance; -10 goes left), destroys it if asked, then
    /// runs the _moveoutEndAction set at the time of the call.
    /// </summary>
    protected void Moveout(GameObject go, float duration = 0.8f, bool destroy = false, float offsetX = 10f)
    {
        System.Action endAction = _moveoutEndAction;
        go.transform.DOMoveX(go.transform.position.x + offsetX, duration).OnComplete(() =>
        {
            if (destroy)
            {
                Destroy(go);
            }
            if (endAction != null)
            {
                endAction();
            }
        });
    }

    /// <summary>
    /// True fades the shadow out; false fades it back to the alpha it had.
    /// </summary>
    protected void ShadowFade(GameObject shadow, bool fadeOut)
    {
        SpriteRenderer sr = shadow.GetComponent<SpriteRenderer>();
        if (fadeOut)
        {
            if (!m_shadowAlpha.ContainsKey(shadow))
            {
                m_shadowAlpha[shadow] = sr.color.a;
            }
            sr.DOFade(0, 0.3f);
        }
        else
        {
            float alpha;
            if (!m_shadowAlpha.TryGetValue(shadow, out alpha))
            {
                alpha = 1;
            }
            sr.DOFade(alpha, 0.3f);
        }
    }

    protected virtual void OnBeginDragActionFood(MySpriteDrag spriteDrag)
    {
        GuideManager.Instance.RemoveGuideMove();
        foreach (SpriteRenderer item in spriteDrag.GetComponentsInChildren<SpriteRenderer>())
        {
            item.sortingLayerName = frontsortingLayerName;
        }
    }

    protected virtual void OnEndDragActionFood(MySpriteDrag spriteDrag)
    {
    }

    protected virtual void OnTweenBackActionFood(MySpriteDrag spriteDrag)
    {
        foreach (SpriteRenderer item in spriteDrag.GetComponentsInChildren<SpriteRenderer>())
        {
            item.sortingLayerName = itemsortingLayerName;
        }
    }

    /// <summary>
    /// An interstitial when ads are on for this module and not removed by purchase.
    /// </summary>
    protected void ShowAD()
    {
        if (GameData.instance.isShowAd && !PluginManager.Instance.IsAdRemovedByIAP)
        {
            BlockLayer.Show();
            PluginManager.Instance.adsPlugin.ShowAd(2722);
            BlockLayer.Remove(0);
        }
    }

    protected void showStartButton()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_SHOW_START_BTN);
    }

    protected void hideStartButton()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_HIDE_START_BTN);
    }

    protected void hideNextButton()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_HIDE_NEXT_BTN);
    }

    protected void showResetButton()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_SHOW_RESET_BTN);
    }

    protected void hideResetButton()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_HIDE_RESET_BTN);
    }

    protected void showEatButton()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_SHOW_EAT_BTN);
    }

    protected void hideEatButton()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_HIDE_EAT_BTN);
    }

    protected void showEatAgainButton()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_SHOW_EATAGAIN_BTN);
    }

    protected void hideEatAgainButton()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_HIDE_EATAGAIN_BTN);
    }
}
