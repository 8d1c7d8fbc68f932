/*
 * Sets up the hot dog cooking module. It turns ads on, enters the module, starts the step sequence
 * from eight step names and stops all audio, then animates the background light and the light
 * list. It also fills the menu layer with six ingredient entries and shows the home, menu and mini
 * store buttons. While enabled it listens on Messenger: a menu click shows the menu layer, and
 * food, all and scene unlocks hide the screen lock image. Decoration unlocks do nothing.
 */
using UnityEngine;
using System;
using DG.Tweening;
using System.Collections.Generic;

public class HotdogController : ModuleBase
{
    public static float animateInDuration = 1.0f;
    public static float animateOutDuration = 1.0f;

	private string[] stepNames;
    public GameObject bglight;
    public List<GameObject> lightList;
    public string OmeletteName;

    private List<string> ingredientsList;

    public HotdogController()
    {
        // Filled in the constructor, so both lists already exist when Start hands them to
        // InitSteps and menuLayer.Init.
        stepNames = new string[]{
            "Step0", "Step1", "Step2", "Step3", "Step4", "Step5", "Step6", "Step7"
        };
        
        ingredientsList = new List<string>();
        ingredientsList.Add(MenuLayer.hotdogsx3);
        ingredientsList.Add(MenuLayer.breadsx3);
        ingredientsList.Add(MenuLayer.meats50g);
        ingredientsList.Add(MenuLayer.cheese30g);
        ingredientsList.Add(MenuLayer.veggies50g);
        ingredientsList.Add(MenuLayer.sauces30ml);
    }

	protected override void Start()
	{
        GameData.instance.isShowAd = true;	//广告开关
        
		ModuleManager.Instance.EnterModule("food1.0_core_hotdog", false);

		base.Start();
		InitSteps(stepNames);

        AudioManager.Instance.StopAll(false);

        if (bglight)
        {
            bglight.transform.DOMoveX(bglight.transform.position.x - 1.0f, 5.0f).SetLoops(-1, LoopType.Yoyo);
        }
        if (lightList != null && lightList.Count > 0)
        {
            for (int i = 0; i < lightList.Count; i++)
            {
                lightList[i].SetActive(true);
                // Each light pulses to its own random intensity between 1.0 and 1.5 over 1 to 2 s,
                // with no end.
                lightList[i].GetComponent<Light>().DOIntensity(UnityEngine.Random.Range(1.0f, 1.5f), UnityEngine.Random.Range(1, 2.0f)).SetEase(Ease.InOutCirc).SetLoops(-1, LoopType.Yoyo);
            }
        }

        if (menuLayer)
        {
            // Turning the layer on and then off runs its activation callbacks once and leaves it
            // hidden before Init fills it and its effect restarts.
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
		// Each listener added here is removed with the same handler in OnDisable, so the
		// controller receives no messages while it is disabled.
		Messenger.AddListener("EVENT_CLICK_MENU_BTN", onMenuButtonClick);
		Messenger.AddListener<int>("event_unlock_decoration", UnlockDecoration);
		Messenger.AddListener<int>("event_unlock_food", UnlockFood);
		Messenger.AddListener<int>("event_unlock_all", UnlockAll);
        Messenger.AddListener<int>("event_unlock_croissant", UnlockScene);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		Messenger.RemoveListener("EVENT_CLICK_MENU_BTN", onMenuButtonClick);
		Messenger.RemoveListener<int>("event_unlock_decoration", UnlockDecoration);
		Messenger.RemoveListener<int>("event_unlock_food", UnlockFood);
		Messenger.RemoveListener<int>("event_unlock_all", UnlockAll);
        Messenger.RemoveListener<int>("event_unlock_croissant", UnlockScene);
	}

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

	void UnlockFood(int type)
	{
		if (ScreenLock)
		{
			// Only the Image component is turned off; the ScreenLock object itself stays active.
			ScreenLock.GetComponent<UnityEngine.UI.Image>().enabled = false;
		}
	}

	void UnlockAll(int type)
	{
		if (ScreenLock)
		{
			ScreenLock.GetComponent<UnityEngine.UI.Image>().enabled = false;
		}
	}

	void UnlockDecoration(int type)
	{
	}

	void UnlockScene(int type)
	{
		if (ScreenLock)
		{
			ScreenLock.GetComponent<UnityEngine.UI.Image>().enabled = false;
		}
	}
}
