/*
 * Sets up the waffle scene's module. Start registers sixteen step names with the base class,
 * starts endless light tweens, prepares the menu layer with ingredient labels and shows the home,
 * menu and store buttons. OnEnable subscribes one menu-click handler and four unlock handlers
 * through Messenger, and OnDisable removes the same five. A menu click shows the menu layer. The
 * food, all and cornmeal unlocks hide the screen lock's image, and the decoration unlock does
 * nothing.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WaffleController : ModuleBase
{
    /// <summary>
    /// Step0 to Step15 in index order, passed to InitSteps in Start.
    /// </summary>
    private string[] stepNames = { "Step0", "Step1", "Step2", "Step3", "Step4", "Step5", "Step6", "Step7", "Step8", "Step9", "Step10", "Step11", "Step12", "Step13", "Step14", "Step15" };
    public GameObject bglight;
    public List<GameObject> lightList;
    public static float animateInDuration = 1f;
    public static float animateOutDuration = 1f;

    public string FriedEggName;

    /// <summary>
    /// Ingredient labels passed to menuLayer.Init in Start, in this order.
    /// </summary>
    private List<string> ingredientsList = new List<string>
    {
        MenuLayer.sugar10g,
		MenuLayer.eggsx2,
		MenuLayer.flour300g,
		MenuLayer.water300ml,
		MenuLayer.butter40g,
		MenuLayer.salt10g,
		MenuLayer.fruits50g,
		MenuLayer.syrup10g,
		MenuLayer.sprincles20g,
		MenuLayer.candies50g
    };

    protected override void Start()
    {
        GameData.instance.isShowAd = true;

        ModuleManager.Instance.EnterModule("food1.0_core_wafflepops", false);
        base.Start();
        InitSteps(stepNames);
        AudioManager.Instance.StopAll(false);

        if (bglight)
        {
            // Slides the light 1 unit left over 5 seconds and back; -1 loops with Yoyo repeats
            // forever.
            bglight.transform.DOMoveX(bglight.transform.position.x - 1f, 5f).SetLoops(-1, LoopType.Yoyo);
        }
        if (lightList != null && lightList.Count > 0)
        {
            for (int i = 0; i < lightList.Count; i++)
            {
                lightList[i].SetActive(true);
                // Each light gets its own random target intensity (1 to 1.5) and duration (1 to 2
                // s), so the lights pulse out of step indefinitely.
                lightList[i].GetComponent<Light>().DOIntensity(UnityEngine.Random.Range(1f, 1.5f), UnityEngine.Random.Range(1f, 2f)).SetEase(Ease.InBack).SetLoops(-1, LoopType.Yoyo);
            }
        }
        if (menuLayer)
        {
            // Activating then deactivating leaves the layer hidden, but lets Unity run Awake on
            // its components before Init is called.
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
        // Each listener must be removed in OnDisable with the same event name and signature, or
        // stale handlers would remain.
        Messenger.AddListener("EVENT_CLICK_MENU_BTN", onMenuButtonClick);
        Messenger.AddListener<int>("event_unlock_decoration", UnlockDecoration);
        Messenger.AddListener<int>("event_unlock_food", UnlockFood);
        Messenger.AddListener<int>("event_unlock_all", UnlockAll);
        Messenger.AddListener<int>("event_unlock_cornmeal", UnlockScene);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Messenger.RemoveListener("EVENT_CLICK_MENU_BTN", onMenuButtonClick);
        Messenger.RemoveListener<int>("event_unlock_decoration", UnlockDecoration);
        Messenger.RemoveListener<int>("event_unlock_food", UnlockFood);
        Messenger.RemoveListener<int>("event_unlock_all", UnlockAll);
        Messenger.RemoveListener<int>("event_unlock_cornmeal", UnlockScene);
    }

    void Update()
    {

    }

    void onMenuButtonClick()
    {
        if (menuLayer)
        {
            // The object is activated first so the UIEffect plays on an active layer.
            menuLayer.gameObject.SetActive(true);
            menuLayer.GetComponent<UIEffect>().Show();
        }
    }

    /// <summary>
    /// Ignores type and only disables the lock's Image; the ScreenLock object itself stays active.
    /// </summary>
    void UnlockFood(int type)
    {
        if (ScreenLock)
        {
            ScreenLock.GetComponent<Image>().enabled = false;
        }
    }

    /// <summary>
    /// Same effect as UnlockFood, whatever the type.
    /// </summary>
    void UnlockAll(int type)
    {
        if (ScreenLock)
        {
            ScreenLock.GetComponent<Image>().enabled = false;
        }
    }

    void UnlockDecoration(int type)
    {

    }

    /// <summary>
    /// Same effect as UnlockFood, whatever the type.
    /// </summary>
    void UnlockScene(int type)
    {
        if (ScreenLock)
        {
            ScreenLock.GetComponent<Image>().enabled = false;
        }
    }
}
