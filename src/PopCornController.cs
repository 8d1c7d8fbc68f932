/*
 * Acts as the root of the popcorn scene. It registers the step objects Step0 to Step10 with the
 * base module, stops all audio, loops motion on the background light and intensity on each scene
 * light, fills the menu with the ingredient list and shows the home, menu and store buttons. While
 * enabled it listens for the menu click and for unlock events: the food, all and omelette unlocks
 * hide the ScreenLock image, and the decoration unlock does nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class PopCornController : ModuleBase
{

    public static float animateInDuration = 1f;
    public static float animateOutDuration = 1f;
    /// <summary>
    /// The names InitSteps receives.
    /// </summary>
    string[] stepNames = new string[] { "Step0", "Step1", "Step2", "Step3", "Step4", "Step5", "Step6", "Step7", "Step8", "Step9", "Step10" };

    public GameObject bglight;
    public List<GameObject> lightList;
     

  public string OmeletteName="5_5_3_Omelette";

  /// <summary>
  /// Passed to the menu's Init in this order.
  /// </summary>
  List<string> ingredientsList = new List<string>(){

        MenuLayer.cornsx3,
        MenuLayer.salt5g,
        MenuLayer.oliveoil30ml,
        MenuLayer.caramel100ml,
        MenuLayer.syrup20g,
        MenuLayer.candies30g,
        MenuLayer.fruits30g,
        MenuLayer.sprincles30g,
    };

    protected override void Start()
    {
        GameData.instance.isShowAd = true;
        ModuleManager.Instance.EnterModule("food1.0_core_rainbowpopcorn");
        base.Start();
        InitSteps(stepNames);
        AudioManager.Instance.StopAll(false);
        if (bglight)
        {
            // Moves the light 1 unit left over 5 s and back, with -1 making the loop endless.
            bglight.transform.DOMoveX(bglight.transform.position.x - 1f, 5f).SetLoops(-1, LoopType.Yoyo);
        }
        if (lightList != null && lightList.Count > 0)
        {
            for (int i = 0; i < lightList.Count; i++)
            {
                lightList[i].SetActive(true);

                // Each light gets its own random target intensity (1 to 1.5) and period (1 to 2
                // s), so the lights pulse out of step with each other.
                lightList[i].GetComponent<Light>().DOIntensity(Random.Range(1f, 1.5f), Random.Range(1f, 2f)).SetEase(Ease.InBack).SetLoops(-1, LoopType.Yoyo);
  
            }

        }
        if (menuLayer)
        {
            // Briefly turning the menu on gives it its Unity activation once before Init, while it
            // stays hidden until the menu button is pressed.
            menuLayer.gameObject.SetActive(true);
            menuLayer.gameObject.SetActive(false);
            menuLayer.Init(ingredientsList);
            menuLayer.GetComponent<UIEffect>().Restart();
        }
        showHomeButton();
        showMenuButton();
        //商店按钮
        ShowMiniStore();
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        // Uses a literal event name, which must match the broadcaster's string exactly.
        Messenger.AddListener("EVENT_CLICK_MENU_BTN", onMenuButtonClick);
        Messenger.AddListener<int>(AppEvent.event_unlock_decoration, UnlockDecoration);
        Messenger.AddListener<int>(AppEvent.event_unlock_food, UnlockFood);
        Messenger.AddListener<int>(AppEvent.event_unlock_all, UnlockAll);

		// The omelette unlock event goes to UnlockScene.
		Messenger.AddListener<int>(AppEvent.event_unlock_omelette, UnlockScene);
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        Messenger.RemoveListener("EVENT_CLICK_MENU_BTN", onMenuButtonClick);
        Messenger.RemoveListener<int>(AppEvent.event_unlock_decoration, UnlockDecoration);
        Messenger.RemoveListener<int>(AppEvent.event_unlock_food, UnlockFood);
        Messenger.RemoveListener<int>(AppEvent.event_unlock_all, UnlockAll);
        Messenger.RemoveListener<int>(AppEvent.event_unlock_omelette, UnlockScene);
    }

    void Update()
    {

    }

    #region Control Event Callback

    void onMenuButtonClick()
    {
        if (menuLayer)
        {
            menuLayer.gameObject.SetActive(true);
            menuLayer.GetComponent<UIEffect>().Show();
        }
    }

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

    #endregion

}
