/*
 * Wires a set of named child buttons to click handling and to show, hide and animate requests that
 * arrive as Messenger events. Start finds each button by its GameObject name and routes its clicks
 * to OnClickCallback. That callback switches on the same name to play sounds, spawn effects,
 * change scenes or dispatch the matching EVENT_CLICK_ event. OnEnable and OnDisable register and
 * unregister the show and hide handlers, which all funnel into ShowButton. Values saved in Start,
 * the Next button's position and the Menu button's scale, are read later by the slide and jump
 * animations.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System;

public class GameUIManager : MonoBehaviour
{
    /// <summary>
    /// The CLICK_ names are what OnClickCallback dispatches for Next, Reset, Eat, EatAgain, Start
    /// and Menu; the SHOW_, HIDE_, JUMP_, ENABLE_ and DISABLE_ names are the events this class
    /// listens for in OnEnable.
    /// </summary>
    public const string EVENT_CLICK_NEXT_BTN = "EVENT_CLICK_NEXT_BTN";
    public const string EVENT_SHOW_NEXT_BTN = "EVENT_SHOW_NEXT_BTN";
    public const string EVENT_HIDE_NEXT_BTN = "EVENT_HIDE_NEXT_BTN";
    public const string EVENT_CLICK_RESET_BTN = "EVENT_CLICK_RESET_BTN";
    public const string EVENT_SHOW_RESET_BTN = "EVENT_SHOW_RESET_BTN";
    public const string EVENT_HIDE_RESET_BTN = "EVENT_HIDE_RESET_BTN";

    public const string EVENT_CLICK_EAT_BTN = "EVENT_CLICK_EAT_BTN";
    public const string EVENT_SHOW_EAT_BTN = "EVENT_SHOW_EAT_BTN";
    public const string EVENT_HIDE_EAT_BTN = "EVENT_HIDE_EAT_BTN";

    public const string EVENT_CLICK_EATAGAIN_BTN = "EVENT_CLICK_EATAGAIN_BTN";
    public const string EVENT_SHOW_EATAGAIN_BTN = "EVENT_SHOW_EATAGAIN_BTN";
    public const string EVENT_HIDE_EATAGAIN_BTN = "EVENT_HIDE_EATAGAIN_BTN";

    public const string EVENT_CLICK_START_BTN = "EVENT_CLICK_START_BTN";
    public const string EVENT_SHOW_START_BTN = "EVENT_SHOW_START_BTN";
    public const string EVENT_HIDE_START_BTN = "EVENT_HIDE_START_BTN";

    public const string EVENT_CLICK_HOME_BTN = "EVENT_CLICK_HOME_BTN";
    public const string EVENT_SHOW_HOME_BTN = "EVENT_SHOW_HOME_BTN";
    public const string EVENT_HIDE_HOME_BTN = "EVENT_HIDE_HOME_BTN";

    public const string EVENT_CLICK_MENU_BTN = "EVENT_CLICK_MENU_BTN";
    public const string EVENT_SHOW_MENU_BTN = "EVENT_SHOW_MENU_BTN";
    public const string EVENT_HIDE_MENU_BTN = "EVENT_HIDE_MENU_BTN";
    public const string EVENT_JUMP_MENU_BTN = "EVENT_JUMP_MENU_BTN";

    public const string EVENT_ENABLE_NEXT = "EVENT_ENABLE_NEXT";
    public const string EVENT_DISABLE_NEXT = "EVENT_DISABLE_NEXT";

    /// <summary>
    /// These must equal the child GameObjects' names exactly, because GetButton looks buttons up by
    /// name and OnClickCallback switches on go.name against these same constants.
    /// </summary>
    public const string HomeStartStr = "Btn_Start";
    public const string StartStr = "Btn_Play";
    public const string HomeShopStr = "Btn_Shop";
    public const string HomeRateStr = "Btn_Rateus";
    public const string HomePolicyStr = "Btn_Policy";
    public const string NextStr = "Btn_Next";
    public const string BackStr = "Btn_Back";
    public const string ResetStr = "Btn_Reset";
    public const string HomeStr = "Btn_Home";
    public const string PhotoStr = "Btn_Photo";
    public const string ShareHomeStr = "Btn_Share_Home";
    public const string EatStr = "Btn_Eat";
    public const string ServeStr = "Btn_Serve";
    public const string EatAgainStr = "Btn_EatAgain";
    public const string MoreGameStr = "Btn_MoreGame";
    public const string MenuStr = "Btn_Menu";

    /// <summary>
    /// Called with the clicked button after every click that passes the enable and debounce checks,
    /// whichever case ran, including names with an empty case or no case at all.
    /// </summary>
    public Action<GameObject> onClick;
    public Action<GameObject> onReset;
    public Action<GameObject> onEat;
    public Action<GameObject> onEatAgain;
    /// <summary>
    /// Invoked only by the Serve button, after m_btnEnable has been cleared, so the receiver gets
    /// the button with further clicks already blocked.
    /// </summary>
    public Action<GameObject> onServe;
    /// <summary>
    /// This master switch is checked first in OnClickCallback; the HomeStart case, the direct Home
    /// path and the Serve case clear it, and nothing in this class sets it back to true.
    /// </summary>
    public bool m_btnEnable = true;
    /// <summary>
    /// Chooses what the Home button does: true opens the exit pop-up, false goes straight to the
    /// home scene with an ad.
    /// </summary>
    public bool m_btnHomeMap = true;
	// Use this for initialization
	void Start ()
    {
        // Buttons to hook up; a name with no matching child is skipped, so one list serves screens
        // that contain only some of these buttons.
        List<string> btnlist = new List<string>();
        btnlist.Add(HomeStartStr);
        btnlist.Add(HomeShopStr);
        btnlist.Add(HomeRateStr);
        btnlist.Add(HomePolicyStr);
        btnlist.Add(NextStr);
        btnlist.Add(BackStr);
        btnlist.Add(ResetStr);
        btnlist.Add(HomeStr);
        btnlist.Add(PhotoStr);
        btnlist.Add(EatStr);
        btnlist.Add(ServeStr);
        btnlist.Add(EatAgainStr);
        btnlist.Add(MoreGameStr);
        btnlist.Add(StartStr);
        btnlist.Add(MenuStr);

        foreach (var item in btnlist)
        {
            GameObject btn = GetButton(item);
            if(btn != null)
            {
                MyEventTriggerListener.Get(btn).OnClick += OnClickCallback;
            }
        }

        // Saved once here as the Next button's resting world position; both the click slide and
        // ShowButton's slide measure from it, and it stays Vector3.zero if there is no Next child.
        GameObject btnNext = GetButton(NextStr);
        if (btnNext != null)
        {
            m_btnNextPos = btnNext.transform.position;
        }

        // Menu's scale is captured before any jump so JumpMenuBtn scales relative to the resting
        // size rather than a mid-animation size.
        GameObject menu = GetButton(MenuStr);
        if(menu != null)
        {
            m_originalScale = menu.transform.localScale;
        }

    }

    // Update is called once per frame
    void Update ()
    {
		
	}

    /// <summary>
    /// Each AddListener here has a RemoveListener for the same event and method in OnDisable; keep
    /// the two lists in step when adding a button event.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener(EVENT_SHOW_NEXT_BTN, ShowNextBtn);
        Messenger.AddListener(EVENT_HIDE_NEXT_BTN, HideNextBtn);

        Messenger.AddListener(EVENT_SHOW_RESET_BTN, ShowResetBtn);
        Messenger.AddListener(EVENT_HIDE_RESET_BTN, HideResetBtn);

        Messenger.AddListener(EVENT_SHOW_EAT_BTN, ShowEatBtn);
        Messenger.AddListener(EVENT_HIDE_EAT_BTN, HideEatBtn);

        Messenger.AddListener(EVENT_SHOW_EATAGAIN_BTN, ShowEatAgainBtn);
        Messenger.AddListener(EVENT_HIDE_EATAGAIN_BTN, HideEatAgainBtn);

        Messenger.AddListener(EVENT_SHOW_START_BTN, ShowStartBtn);
        Messenger.AddListener(EVENT_HIDE_START_BTN, HideStartBtn);

        Messenger.AddListener(EVENT_SHOW_HOME_BTN, ShowHomeBtn);
        Messenger.AddListener(EVENT_HIDE_HOME_BTN, HideHomeBtn);

        Messenger.AddListener(EVENT_SHOW_MENU_BTN, ShowMenuBtn);
        Messenger.AddListener(EVENT_HIDE_MENU_BTN, HideMenuBtn);
        Messenger.AddListener(EVENT_JUMP_MENU_BTN, JumpMenuBtn);

        Messenger.AddListener(EVENT_ENABLE_NEXT, EnableBtn);
        Messenger.AddListener(EVENT_DISABLE_NEXT, DisableBtn);
    }

    void OnDisable()
    {
        Messenger.RemoveListener(EVENT_SHOW_NEXT_BTN, ShowNextBtn);
        Messenger.RemoveListener(EVENT_HIDE_NEXT_BTN, HideNextBtn);

        Messenger.RemoveListener(EVENT_SHOW_RESET_BTN, ShowResetBtn);
        Messenger.RemoveListener(EVENT_HIDE_RESET_BTN, HideResetBtn);

        Messenger.RemoveListener(EVENT_SHOW_EAT_BTN, ShowEatBtn);
        Messenger.RemoveListener(EVENT_HIDE_EAT_BTN, HideEatBtn);

        Messenger.RemoveListener(EVENT_SHOW_EATAGAIN_BTN, ShowEatAgainBtn);
        Messenger.RemoveListener(EVENT_HIDE_EATAGAIN_BTN, HideEatAgainBtn);

        Messenger.RemoveListener(EVENT_SHOW_START_BTN, ShowStartBtn);
        Messenger.RemoveListener(EVENT_HIDE_START_BTN, HideStartBtn);

        Messenger.RemoveListener(EVENT_SHOW_HOME_BTN, ShowHomeBtn);
        Messenger.RemoveListener(EVENT_HIDE_HOME_BTN, HideHomeBtn);

        Messenger.RemoveListener(EVENT_SHOW_MENU_BTN, ShowMenuBtn);
        Messenger.RemoveListener(EVENT_HIDE_MENU_BTN, HideMenuBtn);
        Messenger.RemoveListener(EVENT_JUMP_MENU_BTN, JumpMenuBtn);

        Messenger.RemoveListener(EVENT_ENABLE_NEXT, EnableBtn);
        Messenger.RemoveListener(EVENT_DISABLE_NEXT, DisableBtn);
    }

    /// <summary>
    /// Debounce flag: it is set on an accepted click and cleared by a DOTween sequence 0.5 s later,
    /// so a second click within that half second is ignored.
    /// </summary>
    private bool m_btnClick = false;

    /// <summary>
    /// Runs for every hooked button; either early return means the click does nothing at all, not
    /// even onClick, while buttons are disabled or the debounce window is open.
    /// </summary>
    private void OnClickCallback(GameObject go, PointerEventData eventData)
    {
        if (!m_btnEnable) return;
        if (m_btnClick) return;
        m_btnClick = true;
        // The sequence is created before the switch and gets its 0.5 s interval and reset callback
        // after it, so the same debounce applies whichever case is taken.
        Sequence sequence = DOTween.Sequence();
        switch (go.name)
        {
            case HomeStartStr:
                {
                    // Cleared first so no other button responds while the scene change is in
                    // progress.
                    m_btnEnable = false;
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_shop_door_bell);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_lets_play);

                    // The effect prefab is loaded from a Resources path built from the product
                    // name, parented to the clicked button at local zero, and drawn on the UI
                    // sorting layer at order 100.
                    GameObject prefab = Instantiate(Resources.Load(AppConfigs.Product_Name+ "/Prefab/Start")) as GameObject;
                    prefab.transform.SetParent(go.transform);
                    prefab.GetComponent<Particle2DSystem>().sortingLayerName = "UI";
                    prefab.GetComponent<Particle2DSystem>().sortingOrder = 100;
                    prefab.GetComponent<Particle2DSystem>().Play();
                    prefab.GetComponent<Particle2DSystem>().transform.localPosition = Vector3.zero;
                    // With its defaults, ReplaceScene loads the choose scene at once in Single
                    // mode, with no ad or transition.
                    MySceneManager.Instance.ReplaceScene(MySceneManager.ChooseScene);
                }
                break;
            case HomeShopStr:
                {
                    GameObject shopPrefab = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/ShopLayer")) as GameObject;
                    // Passing false keeps the prefab's local layout instead of preserving its
                    // world position when it joins the root Canvas.
                    shopPrefab.transform.SetParent(GameObject.Find("/Canvas").transform, false);
                }
                break;
            case HomeRateStr:
                {
                    RateUsPopUp.CreateAlert();
                }
                break;
            case HomePolicyStr:
                {
                    if(!string.IsNullOrEmpty("https://www.studio.example/privacy/"))
                    {
                        Application.OpenURL("https://www.studio.example/privacy/");
                    }
                }
                break;
            case NextStr:
                {
                    // m_btnNext is toggled by the ENABLE_NEXT and DISABLE_NEXT events; while it is
                    // false the Next click still counts for debounce and onClick but neither
                    // slides nor dispatches.
                    if(m_btnNext)
                    {
                        GameObject btnNext = GetButton(NextStr);
                        if (btnNext != null)
                        {
                            // Slides 2 world units right of the saved rest position over 1 s, so a
                            // rest x of 3 moves to x = 5; unlike ShowButton's hide path, it does
                            // not deactivate the button.
                            btnNext.transform.DOMoveX(m_btnNextPos.x +2, 1);
                        }
                        Messenger.DispatchEvent(EVENT_CLICK_NEXT_BTN);
                    }
                }
                break;
            case BackStr:
                {

                }
                break;
            case ResetStr:
                {
                    Messenger.DispatchEvent(EVENT_CLICK_RESET_BTN);
                }
                break;
            case HomeStr:
                {
                    // The pop-up is kept in m_exithomePop; the direct path disables all buttons
                    // and calls ReplaceScene with isShowAd true, which on Android adds a 1 s delay
                    // there.
                    if(m_btnHomeMap)
                    {
                        m_exithomePop = ExitHomePopUp.CreateAlert();
                    }
                    else
                    {
                        m_btnEnable = false;
                        MySceneManager.Instance.ReplaceScene(MySceneManager.HomeScene, 0, true);
                    }
                }
                break;
            case PhotoStr:
                {

                }
                break;
            case EatStr:
                {
                    Messenger.DispatchEvent(EVENT_CLICK_EAT_BTN);
                }
                break;
            case EatAgainStr:
                {
                    Messenger.DispatchEvent(EVENT_CLICK_EATAGAIN_BTN);
                }
                break;
            case ServeStr:
                {
                    m_btnEnable = false;
                    if(onServe != null)
                    {
                        onServe(go);
                    }
                }
                break;
            case StartStr:
                {
                    // Unlike the home start button, this one only plays a sound and leaves the
                    // reaction to listeners of EVENT_CLICK_START_BTN.
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_shop_door_bell);
                    Messenger.DispatchEvent(EVENT_CLICK_START_BTN);
                }
                break;
            case MenuStr:
                {
                    Messenger.DispatchEvent(EVENT_CLICK_MENU_BTN);
                }
                break;
            // Names such as MoreGame land here; like the empty Back and Photo cases, they get only
            // onClick and the debounce.
            default:
                break;
        }

        if (onClick != null)
            onClick(go);

        sequence.AppendInterval(0.5f);
        sequence.AppendCallback(() =>
        {
            m_btnClick = false;
        });
    }

    private ExitHomePopUp m_exithomePop;

    /// <summary>
    /// Toggles only the click listener component, leaving the button's visibility and animations
    /// untouched.
    /// </summary>
    public void SetButtonTouchEnable(string name, bool enable = true)
    {
        GameObject btnObj = GetButton(name);
        MyEventTriggerListener.Get(btnObj).enabled = enable;
    }

    /// <summary>
    /// Transform.Find with a plain name matches only direct children of this object, while a path
    /// with '/' descends further; it returns null when nothing matches.
    /// </summary>
    public GameObject GetButton(string name)
    {
        Transform findTrans = transform.Find(name);
        if (findTrans != null)
        {
            return findTrans.gameObject;
        }
        return null;
    }

    private Vector3 m_btnNextPos = Vector3.zero;

    /// <summary>
    /// Uses a UIEffect on the button if there is one, else a slide for Next, else a plain
    /// SetActive; in every case the click listener is switched to match show at once, so a hiding
    /// button stops taking clicks before its animation ends.
    /// </summary>
    public void ShowButton(string name, bool show = true)
    {
        GameObject btnObj = GetButton(name);

        if (btnObj != null)
        {
            UIEffect uieffect = btnObj.GetComponent<UIEffect>();
            if (uieffect != null)
            {
                // The button is activated before Show so the effect runs on a visible object; on
                // hide, deactivation waits until the disappear animation reports its end.
                if(show == true)
                {
                    btnObj.SetActive(show);
                    uieffect.Show();
                }
                else
                {
                    // The handler removes itself, so handlers do not pile up over repeated hides.
                    Action onDisappearEnd = null;
                    onDisappearEnd = () =>
                    {
                        uieffect.OnDisappearEnd -= onDisappearEnd;
                        btnObj.SetActive(show);
                    };
                    uieffect.OnDisappearEnd += onDisappearEnd;
                    uieffect.Disappear();
                }
            }
            else
            {
                // Without a UIEffect, Next slides between its rest position and 2 units right of
                // it over 1 s, and it is deactivated only when the outward slide completes.
                if (name == NextStr)
                {
                    if(show == true)
                    {
                        btnObj.SetActive(show);
                        btnObj.transform.DOMove(m_btnNextPos, 1f);
                    }
                    else
                    {
                        // For example, a rest position of (3,1,0) slides to (5,1,0), and only then
                        // does the button go inactive.
                        btnObj.transform.DOMove(m_btnNextPos + new Vector3(2,0,0), 1f).OnComplete(() =>
                        {
                            btnObj.SetActive(show);
                        });
                    }
                }
                else
                {
                    btnObj.SetActive(show);
                }
            }

            MyEventTriggerListener.Get(btnObj).enabled = show;
        }
    }

    public enum GameUIType
    {
        HomeUI,
        NormalUI,
        ShareUI,
    }

    /// <summary>
    /// Only HomeUI has buttons to show; NormalUI and ShareUI fall to default and change nothing.
    /// </summary>
    public void ShowUILayer(GameUIType type)
    {
        switch(type)
        {
            case GameUIType.HomeUI:
                {
                    ShowButton(HomeShopStr);
                    ShowButton(HomeRateStr);
                    ShowButton(HomePolicyStr);
                    ShowButton(HomeStartStr);
                    ShowButton(MoreGameStr);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// These show and hide wrappers are the parameterless handlers Messenger calls for each SHOW_
    /// and HIDE_ event registered in OnEnable.
    /// </summary>
    public void ShowNextBtn()
    {
        ShowButton(NextStr);
    }

    public void HideNextBtn()
    {
        ShowButton(NextStr, false);
    }

    public void ShowResetBtn()
    {
        ShowButton(ResetStr);
    }

    public void HideResetBtn()
    {
        ShowButton(ResetStr, false);
    }

    public void ShowEatBtn()
    {
        ShowButton(EatStr);
    }

    public void HideEatBtn()
    {
        ShowButton(EatStr, false);
    }

    public void ShowEatAgainBtn()
    {
        ShowButton(EatAgainStr);
    }

    public void HideEatAgainBtn()
    {
        ShowButton(EatAgainStr, false);
    }

    public void ShowStartBtn()
    {
        ShowButton(StartStr);
    }

    public void HideStartBtn()
    {
        ShowButton(StartStr, false);
    }

    public void ShowHomeBtn()
    {
        ShowButton(HomeStr);
    }

    public void HideHomeBtn()
    {
        ShowButton(HomeStr, false);
    }

    public void ShowMenuBtn()
    {
        ShowButton(MenuStr);
    }

    public void HideMenuBtn()
    {
        ShowButton(MenuStr, false);
    }

    /// <summary>
    /// Defaults to one so JumpMenuBtn has a base scale even without a Menu child in Start; a zero
    /// scale is also replaced by one there.
    /// </summary>
    private Vector3 m_originalScale = Vector3.one;
    /// <summary>
    /// Plays a 1 s squash and stretch, with X and Y each running five 0.2 s steps in opposite
    /// phase, then spawns a particle effect at the button.
    /// </summary>
    public void JumpMenuBtn()
    {
        GameObject btnObj = GetButton(MenuStr);
        if(btnObj != null)
        {

            if(m_originalScale == Vector3.zero)
            {
                m_originalScale = Vector3.one;
             }

            Sequence seqScaleX = DOTween.Sequence();
            // With a rest scale of (2,2), X goes 1.4, 2.3, 1.4, 2.3 and back to 2.0, while Y goes
            // 2.3, 1.8, 2.3, 1.8, 2.0, so both end exactly at rest.
            seqScaleX.Append(btnObj.transform.DOScaleX(m_originalScale.x * 0.7f, 0.2f));
            seqScaleX.Append(btnObj.transform.DOScaleX(m_originalScale.x * 1.15f, 0.2f));
            seqScaleX.Append(btnObj.transform.DOScaleX(m_originalScale.x * 0.7f, 0.2f));
            seqScaleX.Append(btnObj.transform.DOScaleX(m_originalScale.x * 1.15f, 0.2f));
            seqScaleX.Append(btnObj.transform.DOScaleX(m_originalScale.x * 1.0f, 0.2f));

            Sequence seqScaleY = DOTween.Sequence();
            // Y steps are scaled from the base Y value.
            seqScaleY.Append(btnObj.transform.DOScaleY(m_originalScale.y * 1.15f, 0.2f));
            seqScaleY.Append(btnObj.transform.DOScaleY(m_originalScale.y * 0.9f, 0.2f));
            seqScaleY.Append(btnObj.transform.DOScaleY(m_originalScale.y * 1.15f, 0.2f));
            seqScaleY.Append(btnObj.transform.DOScaleY(m_originalScale.y * 0.9f, 0.2f));
            seqScaleY.Append(btnObj.transform.DOScaleY(m_originalScale.y * 1.0f, 0.2f));
            seqScaleY.Play();

            // The effect is parented beside the button rather than under it, so the button's scale
            // tweens do not affect it; autoRemove is set before Play, and it draws at order 1000
            // on the UI layer.
            GameObject prefab = Instantiate(Resources.Load(AppConfigs.Product_Name+"/Prefab/Win")) as GameObject;
            prefab.transform.SetParent(btnObj.transform.parent);
            prefab.transform.position = btnObj.transform.position;
            prefab.GetComponent<Particle2DSystem>().autoRemove = true;
            prefab.GetComponent<Particle2DSystem>().sortingLayerName = "UI";
            prefab.GetComponent<Particle2DSystem>().sortingOrder = 1000;
            prefab.GetComponent<Particle2DSystem>().Play();
        }
    }

    /// <summary>
    /// Gate for the Next click, set by EnableBtn and DisableBtn through EVENT_ENABLE_NEXT and
    /// EVENT_DISABLE_NEXT; it starts true.
    /// </summary>
    private bool m_btnNext = true;
    public void EnableBtn()
    {
        m_btnNext = true;
    }
    public void DisableBtn()
    {
        m_btnNext = false;
    }
}
