/*
 * Sets up the galaxy frappuccino scene. On start it registers the sixteen step names with the
 * module base, stops any playing audio, starts endless background light tweens, prepares the
 * ingredient menu, and shows the home and menu buttons. While enabled, it listens for the menu
 * button and for unlock messages. Listeners are added in OnEnable and removed in OnDisable in
 * matching pairs, so each message name and argument type must stay identical in both places.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class FrappuccinoController : ModuleBase
{
    /// <summary>
    /// step名称
    /// </summary>
    string[] stepNames = new string[] {
        "Step0",
        "Step1",
        "Step2",
        "Step3",
        "Step4",
        "Step5",
        "Step6",
        "Step7",
        "Step8",
        "Step9",
        "Step10",
        "Step11",
        "Step12",
        "Step13",
        "Step14",
        "Step15"
    };

    public GameObject bglight;
    public List<GameObject> lightList;
    public string OmeletteName = "";
    List<string> ingredientsList = new List<string>()
    {
        MenuLayer.water500ml,
        MenuLayer.blueberries500g,
        MenuLayer.grapes500g,
        MenuLayer.pitaya500g,
        MenuLayer.whippedcream30g,
        MenuLayer.powderfoodcoloring30g,
        MenuLayer.sprincles30g
    };

    protected override void Start()
    {
        GameData.instance.isShowAd = true;
        ModuleManager.Instance.EnterModule("food1.0_core_galaxyfrappuccino", false);
        base.Start();
        InitSteps(stepNames);
        AudioManager.Instance.StopAll(false);
        if (bglight)
        {

            // Slides the background light 1 unit left over 5 seconds and back again, forever.
            bglight.transform.DOMoveX(bglight.transform.position.x - 1, 5).SetLoops(-1, LoopType.Yoyo);
        }
        if (lightList != null && lightList.Count > 0)
        {

            for (int i = 0; i < lightList.Count; i++)
            {
                lightList[i].SetActive(true);
                // Each light gets its own random target intensity (1 to 1.5) and duration (1 to 2
                // seconds), so the lights pulse out of step with each other.
                lightList[i].GetComponent<Light>().DOIntensity(Random.Range(1f, 1.5f), Random.Range(1, 2f)).SetEase(Ease.InBack).SetLoops(-1, LoopType.Yoyo);
            }
        }
        if (menuLayer)
        {
            // Activating and then deactivating lets Unity run the menu's Awake and OnEnable once,
            // while leaving the menu hidden until onMenuButtonClick shows it.
            menuLayer.gameObject.SetActive(true);
            menuLayer.gameObject.SetActive(false);
            menuLayer.Init(ingredientsList);
            menuLayer.GetComponent<UIEffect>().Restart();
        }
        showHomeButton();
        showMenuButton();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Messenger.AddListener("EVENT_CLICK_MENU_BTN", onMenuButtonClick);
        Messenger.AddListener<int>("event_unlock_decoration", UnlockDecoration);
        Messenger.AddListener<int>("event_unlock_food", UnlockFood);
        Messenger.AddListener<int>("event_unlock_all", UnlockAll);
        Messenger.AddListener<int>("event_unlock_waffle", UnlockScene);

    }


    protected override void OnDisable()
    {
        base.OnDisable();
        Messenger.RemoveListener("EVENT_CLICK_MENU_BTN", onMenuButtonClick);
        Messenger.RemoveListener<int>("event_unlock_decoration", UnlockDecoration);
        Messenger.RemoveListener<int>("event_unlock_food", UnlockFood);
        Messenger.RemoveListener<int>("event_unlock_all", UnlockAll);
        Messenger.RemoveListener<int>("event_unlock_waffle", UnlockScene);

    }
    // Update is called once per frame
    void Update()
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
    /// Food, all and scene unlocks each hide the ScreenLock image. The int argument is ignored, and
    /// decoration unlocks change nothing here.
    /// </summary>
    void UnlockFood(int type)
    {
        if (ScreenLock)
        {
            ScreenLock.GetComponent<Image>().enabled=false;
        }
    }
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
    void UnlockScene(int type)
    {
        if (ScreenLock)
        {
            ScreenLock.GetComponent<Image>().enabled = false;
        }
    }
    /// <summary>
    /// Static, so one value is shared by every instance.
    /// </summary>
    public static float animateInDuration = 1f;


    public static float animateOutDuration = 1;
}
