/*
 * Marks a scene object as locked, shows a lock image over it and turns taps on it into an unlock
 * attempt chosen by unlockType: a rewarded video popup, a direct ad, the mini shop, or nothing yet
 * for coin and IAP types. Every successful path ends in SetUnlocked, which records the unlock in
 * UnlockManager, fires any food-specific event, destroys the lock image, clears isLocked and
 * raises UnlockedAction. While enabled, the icon also listens for the Messenger unlock broadcasts
 * that PurchaseController sends after a purchase or restore. RewardManager.AddLock sets the public
 * fields and then calls SetLocked, so those fields must be set before the lock image is built.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
public class LockIcon : MonoBehaviour
{
    /// <summary>
    /// id, unlockType and unlockTime are passed as they stand to UnlockManager.SaveToolUnlock, so
    /// id is the key under which this icon's unlock is stored.
    /// </summary>
    [Header("Unlock Settting")]
    public string id;
    public Sprite lockSprite;
    public UnlockManager.UnLockType unlockType;// unlock method
    public UnlockManager.UnLockTime unlockTime;

    /// <summary>
    /// UnlockDecoration and UnlockFood unlock the icon only when the event's int equals this enum's
    /// integer value; PurchaseController sends 1 for decoration and 2 for food.
    /// </summary>
    public UnlockManager.UnlockContent unlockContent = UnlockManager.UnlockContent.None;

    /// <summary>
    /// Position and scale are read only while SetLocked builds the lock image, so changing them
    /// later does not move an existing image.
    /// </summary>
    public float lockImgScale = 1;
    public Vector2 lockImgPos = Vector2.zero;

    /// <summary>
    /// A value from 1 to 5 picks one food-specific Messenger event in SetUnlocked; 0 or any other
    /// value dispatches none.
    /// </summary>
    public int foodID =0;

    /// <summary>
    /// A non-null value means the lock visuals exist; SetLocked will not build a second image while
    /// it is set.
    /// </summary>
    protected GameObject m_lockImg;
    public GameObject lockImg
    {
        get
        {
            return m_lockImg;
        }
        set
        {
            m_lockImg = value;
        }
    }

    public event Action<LockIcon> UnlockedAction;

    public bool isLocked;
    public int unlockCoins = 200;

	/// <summary>
	/// Every listener added here is removed in OnDisable, so a disabled or destroyed icon receives
	/// no unlock broadcasts.
	/// </summary>
	private void OnEnable()
	{
		Messenger.AddListener<int>("event_unlock_decoration", UnlockDecoration);
        Messenger.AddListener<int>("event_unlock_food", UnlockFood);
		Messenger.AddListener<int>("event_unlock_all", UnlockAll);
	}

	private void OnDisable()
	{
		Messenger.RemoveListener<int>("event_unlock_decoration", UnlockDecoration);
        Messenger.RemoveListener<int>("event_unlock_food", UnlockFood);
		Messenger.RemoveListener<int>("event_unlock_all", UnlockAll);
	}

	// Use this for initialization
	void Start()
    {
        // The image is only built at Start when isLocked was already set, for example in the
        // inspector or by code that ran before Start.
        if (isLocked)
        {
            SetLocked();
        }

    }

    /// <summary>
    /// Returns true for IAP and MiniStore types and for Ads when the ad could not be shown. It
    /// returns false when the icon is unlocked, for coin and video types, and when an ad unlock
    /// succeeded. With showShop set to false, a MiniStore icon returns true without opening the
    /// shop.
    /// </summary>
    public bool  Requeset(bool showShop = true)
    {
        bool isNextClick = false; 
        if (isLocked)
        {
            Debug.Log("==============reward lock click======");
            Debug.Log("========================" + unlockType);
            if (unlockType == UnlockManager.UnLockType.UnLockCoin)
            {
                 clickUnlockByCoin();
            }
            else if (unlockType == UnlockManager.UnLockType.UnLockVideo)
            {
                unlockByVideo();
            }
            else if (unlockType == UnlockManager.UnLockType.UnLockAds)
            {
                bool success = unlockByAds();
                Debug.Log("==============================unlockByAdssuccess+=+++===  " + success);
                isNextClick =  !success;
            }
            else if (unlockType == UnlockManager.UnLockType.UnLockIap)
            {
                unlockByIap();
                isNextClick = true;
            }
            else if (unlockType == UnlockManager.UnLockType.MiniStore)
            {
                if(showShop)
                {
                    MiniShopPop();
                }
                isNextClick = true;
            }
        }
        return isNextClick;
    }

    private void  MiniShopPop()
    {
        Debug.Log("==============reward lock click======");

        // The static flag stops a second shop from opening on top of one already showing, and it
        // is set before the prefab loads.
        if(MiniShopLayer.isOpen)
        {
            return;
        }
        MiniShopLayer.isOpen = true;
        var obj = UnityEngine.Resources.Load<RectTransform>(AppConfigs.Product_Name +"/Prefab/MiniShopLayer");
        if (obj)
        {
            var node = Instantiate<RectTransform>(obj);
            // Passing false keeps the prefab's local layout under the Canvas instead of preserving
            // its world position.
            node.SetParent(GameObject.Find("/Canvas").transform, false);

            var miniShopLayer = node.GetComponent<MiniShopLayer>();
            miniShopLayer.unlockAction += unlockCallBack;

            // Tells the shop whether this icon guards decoration content.
            miniShopLayer.IsDec = unlockContent == UnlockManager.UnlockContent.UnlockDecoration ? true : false;
        }
    }



    /// <summary>
    /// Spawns the Good prefab under /GameLayer, plays a sound and unlocks whenever the shop invokes
    /// the callback.
    /// </summary>
    private void unlockCallBack(bool success)
    {
        var go = Instantiate<GameObject>(UnityEngine.Resources.Load<GameObject>(AppConfigs.Product_Name + "/Prefab/Good"));
        go.transform.SetParent(GameObject.Find("/GameLayer").transform, false);
        // The world position is set after reparenting, so the effect appears exactly over this
        // icon.
        go.transform.position = transform.position;
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bling);
        SetUnlocked();
    }

    private void clickUnlockByCoin()
    {
    }

    private void unlockByCoin()
    {
    }

    private void showCoinsNotEnough(int coins)
    {
        
    }

    void unlockByVideo()
    {
        Debug.Log("unlock by video---------->");

        if (!PluginManager.netAvailable)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("Unlocking requires an internet connection yet it seems like you are not connected to the internet. Please check your settings or try again later.");
            return;
        }

        var obj = UnityEngine.Resources.Load<RectTransform>(AppConfigs.Product_Name + "/Prefab/RewardAds");
        if (obj)
        {
            var node = Instantiate<RectTransform>(obj);
            var rewardads = node.GetComponent<RewardAds>();
            // The unlock happens later, when RewardAds raises OnReward; that is why Requeset
            // returns false here rather than waiting for the result.
            rewardads.OnReward += OnAdsRewardHandler;
            node.SetParent(GameObject.Find("/Canvas").transform, false);
        }
        else
        {
            PluginManager.Instance.internalSDk.popAlertDialog("Unlocking requires an internet connection yet it seems like you are not connected to the internet. Please check your settings or try again later.");
        }
    }

    bool unlockByAds()
    {
        if (!PluginManager.netAvailable)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("Unlocking requires an internet connection yet it seems like you are not connected to the internet. Please check your settings or try again later.");
            return false;
        }
        bool success = false;
        // Whether the ad showed decides the unlock on the spot, so no later callback is involved
        // for this type.
        success =  PluginManager.Instance.adsPlugin.ShowAd(2722);
        if (success)
        {
            SetUnlocked();
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Unlock);
            return true;
        }
        else
        {
			PluginManager.Instance.internalSDk.popAlertDialog("Unlocking requires an internet connection yet it seems like you are not connected to the internet. Please check your settings or try again later.");
            return false;
        }
    }

    void unlockByIap()
    {
        Debug.Log("unlock by iap---------->");
    }

    /// <summary>
    /// A skipped ad leaves the icon locked and plays no sound.
    /// </summary>
    void OnAdsRewardHandler(string itemName, int amount, bool isSkipped)
    {
        if (!isSkipped)
        {
            SetUnlocked();
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Unlock);
        }
    }

    /// <summary>
    /// The decoration purchase broadcasts 1, so only icons whose unlockContent has the integer
    /// value 1 unlock here.
    /// </summary>
    public void UnlockDecoration(int type)
    {
        Debug.Log("==========UnlockDecoration====="+type);
        Debug.Log("==========unlockType=====" + unlockType);
        if (type == (int)unlockContent )
        {
            SetUnlocked();
        }
    }

	public void UnlockFood(int type)
	{
		if (type == (int)unlockContent)
		{
			SetUnlocked();
		}
	}


	/// <summary>
	/// The payload is ignored, so every enabled icon unlocks on this event.
	/// </summary>
	public void UnlockAll(int type)
	{
		SetUnlocked();
	}

    /// <summary>
    /// The state is persisted first, then the visuals are removed, then the flag is cleared, and
    /// the event is raised last. Calling this again repeats the save and raises UnlockedAction
    /// again.
    /// </summary>
    public void SetUnlocked()
    {
        UnlockManager.instance.SaveToolUnlock(unlockType, unlockTime, id);
		
		// Food events are sent only while a lock image exists, so an icon that had no lockSprite,
		// or that was already unlocked, dispatches none.
		if (m_lockImg)
        {
            if(foodID !=0)
            {
                switch(foodID)
                {
					case 1:
						Messenger.DispatchEvent<int>("event_unlock_omelette", (int)foodID);
						break;
					case 2:
						Messenger.DispatchEvent<int>("event_unlock_cornmeal", (int)foodID);
						break;
					case 3:
						Messenger.DispatchEvent<int>("event_unlock_friedegg", (int)foodID);
						break;
					case 4:
						Messenger.DispatchEvent<int>("event_unlock_waffle", (int)foodID);
						break;
					case 5:
						Messenger.DispatchEvent<int>("event_unlock_croissant", (int)foodID);
						break;
                }
            }

            Destroy(m_lockImg.gameObject);
            // Clearing the reference lets a later SetLocked build a new image.
            m_lockImg = null;
        }

        isLocked = false;

        if(UnlockedAction != null)
        {
            UnlockedAction(this);
        }
    }

    public void SetLocked()
    {
        // Repeated calls do not duplicate the image, and with no lockSprite nothing is shown at
        // all.
        if(m_lockImg == null && lockSprite != null)
        {
            GameObject lockObj = new GameObject("lockImg");
            m_lockImg = lockObj;
            // A RectTransform on the parent means the icon sits in a UI canvas, so an Image is
            // used there; otherwise a SpriteRenderer is used. transform.parent must not be null.
            if (transform.parent.GetComponent<RectTransform>() != null)
            {
                Image img = lockObj.AddComponent<Image>();
                // Keeping the lock out of raycasts lets taps reach the icon underneath.
                img.raycastTarget = false;
                img.sprite = lockSprite;
                img.rectTransform.SetParent(transform);
                img.transform.localPosition = lockImgPos;
                img.transform.localScale = Vector3.one * lockImgScale;
                // The rect is sized to the sprite's pixels and then multiplied by the scale, so a
                // lockImgScale of 0.5 shows the sprite at half its native size.
                img.SetNativeSize();
            }
            else
            {
                SpriteRenderer spriteRenderer = lockObj.AddComponent<SpriteRenderer>();
                spriteRenderer.sprite = lockSprite;
                spriteRenderer.transform.SetParent(transform);
                spriteRenderer.transform.localPosition = lockImgPos;
                spriteRenderer.transform.localScale = Vector3.one * lockImgScale;
                 spriteRenderer.sortingLayerName = "UI";
                lockObj.layer = LayerMask.NameToLayer("UI");


            }
        }
    }
}
