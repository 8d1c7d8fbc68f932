/*
 * A popup offering close, shop, watch-video and buy-all buttons, with purchase handling inherited
 * from PurchaseController. Start wires the buttons, fades the view in through ViewEffect,
 * registers with PopUpManager and shows child ScaleEffects half a second later. A finished
 * rewarded ad raises unlockAction(true), and the popup destroys itself after any reward callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnlockByVideo : PurchaseController
{
    #region ui
    public Transform closeBtn;

    public Transform shopBtn;
    public Transform videoBtn;
    public Transform fullVersionBtn;
    public Transform packageBtn;
    /// <summary>
    /// Set this static name before the popup starts to choose which child becomes packageBtn; any
    /// other value leaves it null.
    /// </summary>
    public static string packageBtnName;

    public const string CharacterBtn = "btn_character";
    public const string DecorationBtn = "btn_decoration";
    public const string LevelBtn = "btn_level";
    #endregion


    //events
    public event Action<bool> unlockAction;

    private ViewEffect m_viewEffect;

	private bool m_clickEnable = true;

	// Use this for initialization
	void Start()
    {
        if (closeBtn != null)
        {
            // The handlers fire on press through OnDown, not on release.
            MyEventTriggerListener.Get(closeBtn.gameObject).OnDown += delegate { OnClickClose(); };
        }
        if (shopBtn != null)
        {
            MyEventTriggerListener.Get(shopBtn.gameObject).OnDown += delegate { OnClikGoShop(); };
        }
        //when click watch video  btn
        if (videoBtn != null)
        {
            MyEventTriggerListener.Get(videoBtn.gameObject).OnDown += delegate { OnClikWatchVideo(); };
        }
        //when click full version btn
        if (fullVersionBtn != null)
        {
            MyEventTriggerListener.Get(fullVersionBtn.gameObject).OnDown += delegate { BuyAll(); };
        }

        if (packageBtn != null)
        {
            // Any inspector value is discarded so that packageBtnName alone decides the button.
            packageBtn = null;
        }

        switch (packageBtnName)
        {
            case CharacterBtn:
                packageBtn = transform.Find("GameObject/" + CharacterBtn);
                break;
            case LevelBtn:
                packageBtn = transform.Find("GameObject/" + LevelBtn);
                break;
            case DecorationBtn:
                packageBtn = transform.Find("GameObject/" + DecorationBtn);
                break;
        }

         // A ViewEffect is required on this object; Start uses it without a null check.
         m_viewEffect = GetComponent<ViewEffect>();
        m_viewEffect.DelayShow(0.1f);

        onOpen();

        // This pairs with removeView in OnDestroy, which runs however the popup is destroyed.
        PopUpManager.Instance.addView(transform);

        StartCoroutine(showEffects());


	}

    private IEnumerator showEffects()
    {
        yield return new WaitForSeconds(0.5f);
        var effects = transform.GetComponentsInChildren<ScaleEffect>();
        foreach (var effect in effects)
        {
            effect.Show();
        }
    }

    private void OnDestroy()
    {
        PopUpManager.Instance.removeView(transform);
    }

    protected override void OnClickClose()
    {
        base.OnClickClose();
		// This one-shot guard makes repeated close presses play the sound and start Disappear only
		// once.
		if(!m_clickEnable)
		{
			return;
		}
		m_clickEnable = false;
        onClose();
        m_viewEffect.Disappear();
    }

    public void OnClikWatchVideo()
    {
        if (!PluginManager.netAvailable)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("Unlocking requires an internet connection yet it seems like you are not connected to the internet. Please check your settings or try again later.");
            // The popup sound is replayed after the offline alert.
            onOpen();
            return;
        }

        var obj = UnityEngine.Resources.Load<RectTransform>(AppConfigs.Product_Name + "/Prefab/RewardAds");
        if (obj)
        {
            var node = Instantiate<RectTransform>(obj);
            var rewardads = node.GetComponent<RewardAds>();
            rewardads.OnReward += OnReward;
            node.SetParent(GameObject.Find("/Canvas").transform, false);
          
        }
    }
    public void OnClikGoShop()
    {
        ShopPopUpController.ShowShop(GameObject.Find("/Canvas").transform);
        // The popup is destroyed directly, without the close sound or animation; OnDestroy still
        // unregisters it.
        Destroy(gameObject);
    }

    private void OnReward(string itemName, int amount, bool isSkipped)
    {

        // Music volume and the unlock sound are set on every reward callback, including skipped
        // ones. Only an unskipped ad raises unlockAction, and the popup is destroyed either way.
        AudioManager.Instance.bgMusicVolume = 1;
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Unlock, 1f, 0.1f, true);
        if (!isSkipped)
        {
            if (unlockAction != null)
            {
                unlockAction(true);
            }
        }
        Destroy(gameObject);
    }
}
