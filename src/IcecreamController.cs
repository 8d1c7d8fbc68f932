/*
 * Runs the peanut-butter-cup ice cream module. The constructor fixes twelve step names and the
 * ingredient list taken from MenuLayer constants. Start registers the module, initializes the
 * steps through the base class, sets the background light and the extra lights pulsing, and
 * prepares the hidden menu layer with the ingredients before showing the home, menu and store
 * buttons. OnEnable and OnDisable add and remove the same Messenger handlers. Each unlock handler
 * except the decoration one hides the ScreenLock image.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class IcecreamController : ModuleBase {
    string[] stepNames;
    public static float animateInDuration = 1.0f;
    public static float animateOutDuration = 1.0f;
    public GameObject bglight;
    public List<GameObject> lightList;
    public string OmeletteName;
    List<string> ingredientsList;

    public IcecreamController()
    {
        // Twelve names, Step0 through Step11, handed to InitSteps in Start after base.Start has
        // run.
        stepNames = new string[] { "Step0", "Step1", "Step2", "Step3", "Step4", "Step5", "Step6", "Step7", "Step8", "Step9", "Step10", "Step11" };

        // Built once in the constructor and passed to menuLayer.Init in Start, so the menu lists
        // these nine entries in this order.
        ingredientsList = new List<string>();
        ingredientsList.Add(MenuLayer.peanutbutter30g);
        ingredientsList.Add(MenuLayer.icingsugar20g);
        ingredientsList.Add(MenuLayer.milk100ml);
        ingredientsList.Add(MenuLayer.heavycream100ml);
        ingredientsList.Add(MenuLayer.peanutbuttercupx3);
        ingredientsList.Add(MenuLayer.syrup10g);
        ingredientsList.Add(MenuLayer.candies50g);
        ingredientsList.Add(MenuLayer.fruits50g);
        ingredientsList.Add(MenuLayer.sprincles20g);


    }

    protected override void Start()
    {
        GameData.instance.isShowAd = true;
        ModuleManager.Instance.EnterModule("food1.0_core_peanutbuttercupicecream",false);
        base.Start();

        InitSteps(stepNames);

        AudioManager.Instance.StopAll();

        if (bglight)
        {
            // Yoyo with -1 loops makes the light sway forever between its start x and one unit to
            // the left, taking 5 seconds each way.
            bglight.transform.DOMoveX(bglight.transform.position.x - 1, 5f).SetLoops(-1, LoopType.Yoyo);
        }
        if (lightList != null && lightList.Count > 0)
        {
            for (int i = 0; i < lightList.Count; i++)
            {
                lightList[i].SetActive(true);
                // Each light draws its own target intensity from 1 to 1.5 and its own duration
                // from 1 to 2 seconds, so the lights pulse out of step with each other.
                lightList[i].GetComponent<Light>().DOIntensity(UnityEngine.Random.Range(1f, 1.5f), UnityEngine.Random.Range(1f, 2f)).SetEase(Ease.InBack).SetLoops(-1, LoopType.Yoyo);
            }
        }

        if (menuLayer)
        {
            // Turning the menu layer on and straight off lets Unity run its Awake and OnEnable
            // once while it stays hidden; onMenuButtonClick shows it later.
            menuLayer.gameObject.SetActive(true);
            menuLayer.gameObject.SetActive(false);
            menuLayer.Init(ingredientsList);
            menuLayer.GetComponent<UIEffect>().Restart();
        }
        showHomeButton();
        showMenuButton();
        ShowMiniStore();

    }
    protected override void OnEnable()
    {
        base.OnEnable();
        // Every listener added here must be removed in OnDisable with the same delegate, or a
        // disabled module would still receive these events.
        Messenger.AddListener("EVENT_CLICK_MENU_BTN",onMenuButtonClick);
        Messenger.AddListener<int>("event_unlock_decoration",UnlockDecoration);
        Messenger.AddListener<int>("event_unlock_food",UnlockFood);
        Messenger.AddListener<int>("event_unlock_all",UnlockAll);
        Messenger.AddListener<int>("event_unlock_friedegg",UnlockScene);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Messenger.RemoveListener("EVENT_CLICK_MENU_BTN",onMenuButtonClick);
        Messenger.RemoveListener<int>("event_unlock_decoration",UnlockDecoration);
        Messenger.RemoveListener<int>("event_unlock_food",UnlockFood);
        Messenger.RemoveListener<int>("event_unlock_all",UnlockAll);
        Messenger.RemoveListener<int>("event_unlock_friedegg",UnlockScene);
    }

    private void Update()
    {
    }

    void onMenuButtonClick()
    {
        if (menuLayer)
        {
            menuLayer.gameObject.SetActive(true);
            menuLayer.GetComponent<UIEffect>().Show();
        }
    }

    /// <summary>
    /// The int argument is ignored; the handler only disables the Image on ScreenLock and leaves
    /// the object itself active.
    /// </summary>
    void UnlockFood(int type)
    {
        if (ScreenLock)
        {
            ScreenLock.GetComponent<Image>().enabled = false;
        }
    }

    void UnlockAll(int type)
    {
        if (ScreenLock)
        {
            ScreenLock.GetComponent<Image>().enabled = false;
        }
    }

    /// <summary>
    /// Subscribed like the other unlock events, but it changes nothing here.
    /// </summary>
    void UnlockDecoration(int type)
    {

    }

    void UnlockScene(int type)
    {
        if (ScreenLock)
        {
            ScreenLock.GetComponent<Image>().enabled = false;
        }
    }
}
