using UnityEngine;

/// <summary>
/// Base of the five module controllers. The steps are child objects named in the controller's
/// step list; InitSteps leaves Step0 alone active.
/// </summary>
public class ModuleBase : MonoBehaviour
{
    [SerializeField]
    protected MenuLayer menuLayer;
    [SerializeField]
    protected GameObject ScreenLock;

    protected virtual void Start()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    /// <summary>
    /// Finds the child steps by exact name; goStep(i) on a step goes to stepNames[i]. Every step
    /// gets the menu layer, and only the first one stays active.
    /// </summary>
    protected void InitSteps(string[] stepNames)
    {
        GameObject[] steps = new GameObject[stepNames.Length];
        for (int i = 0; i < stepNames.Length; i++)
        {
            steps[i] = transform.Find(stepNames[i]).gameObject;
        }
        for (int i = 0; i < steps.Length; i++)
        {
            steps[i].GetComponent<StepBase>().InitStep(menuLayer, steps, i);
            steps[i].SetActive(i == 0);
        }
    }

    protected void showHomeButton()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_SHOW_HOME_BTN);
    }

    protected void showMenuButton()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_SHOW_MENU_BTN);
    }

    /// <summary>
    /// Shows the shop button of the game UI; its click opens the shop layer.
    /// </summary>
    protected void ShowMiniStore()
    {
        GameUIManager gameUI = FindObjectOfType<GameUIManager>();
        if (gameUI)
        {
            gameUI.ShowButton(GameUIManager.HomeShopStr);
        }
    }
}
