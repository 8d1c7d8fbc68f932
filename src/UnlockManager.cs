/*
 * Keeps unlock state in PlayerPrefs. This covers four purchase flags under AppConfigs IAP keys,
 * per-item locks keyed by lockId, a rated flag and a level completion counter. It is a lazily
 * created singleton, and its instance getter reloads the four flags on every access. Setters
 * update the cached field and save at once. SaveToolUnlock writes the per-item keys that Islocked
 * later reads.
 */
using UnityEngine;

public class UnlockManager {

	public const string EVENT_UNLOCK_DECORATION = "event_unlock_decoration";
	public const string EVENT_UNLOCK_FOOD = "event_unlock_food";
	public const string EVENT_UNLOCK_ADS = "event_unlock_ads";
	public const string EVENT_UNLOCK_ALL = "event_unlock_all";
	public const string EVENT_UNLOCK_1_SCENE = "event_unlock_omelette";
	public const string EVENT_UNLOCK_2_SCENE = "event_unlock_cornmeal";
	public const string EVENT_UNLOCK_3_SCENE = "event_unlock_friedegg";
	public const string EVENT_UNLOCK_4_SCENE = "event_unlock_waffle";
	public const string EVENT_UNLOCK_5_SCENE = "event_unlock_croissant";

	/// <summary>
	/// Picks which purchase flag Islocked checks before it falls back to the per-item lockId check.
	/// </summary>
	public enum UnlockContent
	{
		None,
		UnlockDecoration,   //单个场景内，可解锁装饰
		UnlockFood,         //单个场景内，可解锁食物
	}

	public enum UnLockType
	{
		None,
		UnLockCoin,	//金币解锁
		UnLockVideo,	//视频解锁
		UnLockIap,	//购买解锁
		UnLockAds,  //观看广告
		MiniStore,
	}

	public enum UnLockTime
	{
		None,
		UnLockOnce,	//解锁一次，一直有效
		UnLockInTime,	//一定时间内解锁，过了一定时间之后换新的锁
	}

	private bool m_isDecorationUnlocked;

	public bool isDecorationUnlocked {
		get
		{
			return m_isDecorationUnlocked;
		}
	}
	private bool m_isFoodUnlocked;
	public bool isFoodUnlocked {
		get {
			return m_isFoodUnlocked;
		}
	}
	private bool m_isAdsUnlocked;
	public bool isAdsUnlocked {
		get {
			return m_isAdsUnlocked;
		}
	}
	private bool m_isAllUnlocked;
	public bool isAllUnlocked {
		get {
			return m_isAllUnlocked;
		}
	}

	private static UnlockManager m_instance;

	public static UnlockManager instance {
		get
		{
			if (m_instance == null)
			{
				m_instance = new UnlockManager();
			}

			// Init runs on every access, not only when the instance is created, so each read
			// through instance reloads the flags from PlayerPrefs.
			m_instance.Init();
			return m_instance;
		}
	}

	private UnlockManager()
	{
		
	}

	public void Init()
	{
		loadData ();
	}

	public static string full_version="full_version";
	public static string all_content = "all_content";
	public static string all_level = "all_level";
	public static string no_ads = "no_ads";

	public void loadData()
	{
		// Only a stored value of exactly 1 means unlocked; a missing key reads as locked.
		m_isDecorationUnlocked = PlayerPrefs.GetInt (AppConfigs.Iapid_decoration, 0) == 1 ? true : false;
		m_isFoodUnlocked = PlayerPrefs.GetInt (AppConfigs.Iapid_food, 0) == 1 ? true : false;
		m_isAdsUnlocked = PlayerPrefs.GetInt (AppConfigs.Iapid_ads, 0) == 1 ? true : false;
		m_isAllUnlocked = PlayerPrefs.GetInt (AppConfigs.Iapid_unlockall, 0) == 1 ? true : false;
		Debug.Log ("==========iap loadData == "+ m_isFoodUnlocked);
	}

	public void setDecorationUnlocked(bool unlock)
	{
		m_isDecorationUnlocked = unlock;
		if (unlock) {
			PlayerPrefs.SetInt (AppConfigs.Iapid_decoration, 1);
		} else {
			PlayerPrefs.SetInt (AppConfigs.Iapid_decoration, 0);
		}
		PlayerPrefs.Save ();
	}

	public void setFoodUnlocked(bool unlock)
	{
		m_isFoodUnlocked = unlock;
		if (unlock) {
			PlayerPrefs.SetInt (AppConfigs.Iapid_food, 1);
		} else {
			PlayerPrefs.SetInt (AppConfigs.Iapid_food, 0);
		}
		PlayerPrefs.Save ();
	}

	public void setAdsUnlocked(bool unlock)
	{
		m_isAdsUnlocked = unlock;
		if (unlock) {
			PlayerPrefs.SetInt (AppConfigs.Iapid_ads, 1);
		} else {
			PlayerPrefs.SetInt (AppConfigs.Iapid_ads, 0);
		}
		PlayerPrefs.Save ();
	}

	public void setAllUnlocked(bool unlock)
	{
		m_isAllUnlocked = unlock;
		if (unlock) {
			PlayerPrefs.SetInt (AppConfigs.Iapid_unlockall, 1);
		} else {
			PlayerPrefs.SetInt (AppConfigs.Iapid_unlockall, 0);
		}
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Writes 0 to all four keys; the cached flags keep their values until the next loadData, which
	/// the instance getter triggers.
	/// </summary>
	public void resetAllUnlocked()
	{
		PlayerPrefs.SetInt (AppConfigs.Iapid_decoration, 0);
		PlayerPrefs.SetInt (AppConfigs.Iapid_food, 0);
		PlayerPrefs.SetInt (AppConfigs.Iapid_ads, 0);
		PlayerPrefs.SetInt (AppConfigs.Iapid_unlockall, 0);
		PlayerPrefs.Save ();
	}




	/// <summary>
	/// Returns true while the item is still locked. Owning its content category or unlock-all
	/// unlocks it, and an empty lockId counts as unlocked. UnLockOnce is unlocked once 1 has been
	/// stored for the id. UnLockInTime stays unlocked for 1440 minutes (one day) after the saved
	/// minute. Any other time mode with an id stays locked.
	/// </summary>
	public bool Islocked(UnlockContent unlockContent,UnLockType unlockType,UnLockTime unlockTime,string lockId)
	{
		Debug.Log ("==========iap purchased ==unlockContent " + unlockContent);
		Debug.Log ("==========iap purchased ==unlockContent " + m_isFoodUnlocked);
		if (unlockContent == UnlockContent.UnlockDecoration) {
			if (m_isDecorationUnlocked || m_isAllUnlocked) {
				Debug.Log ("==========iap purchased ==UnlockDecoration");
				return false;
			}
		}

		if (unlockContent == UnlockContent.UnlockFood) {
			if (m_isFoodUnlocked || m_isAllUnlocked) {
				Debug.Log ("==========iap purchased ==UnlockFood");
				return false;
			}
		}

		Debug.Log ("lockId    " + lockId);

		if (string.IsNullOrEmpty(lockId)) {
			return false;
		}

		Debug.Log ("==========unlockTime ==" + unlockTime);

		if (unlockTime == UnLockTime.UnLockOnce)
		{
			if (PlayerPrefs.GetInt (lockId, 0) == 1) {
				return false;
			}
		}
		else
		{
			if (unlockTime == UnLockTime.UnLockInTime) {
				//读取上次解锁时间
				long tetnow = System.DateTime.Now.Ticks;
				// Ticks are 100 ns units, so ticks × 1e-7 gives seconds, and dividing by 60 gives
				// whole minutes since DateTime's zero point.
				int nowMin = (int)(tetnow * 10e-8 / 60f); //当前总分钟数
				// With no saved minute, the default is 2880 minutes earlier, so the difference of
				// 2880 is at least 1440 and the item reads as locked. Once now is saved, the
				// difference starts at 0 and stays below 1440 for a day.
				int savedMin = PlayerPrefs.GetInt(lockId, (nowMin - 2880)); //读取解锁的时间//默认时间设置当前时间的2天之前
				Debug.Log ("====================now ticks!!====="+System.DateTime.Now.Ticks);
				Debug.Log ("====================now min====="+nowMin);
				Debug.Log ("====================save min======"+savedMin);
				Debug.Log ("==========(nowMin-savedMin) =="+(nowMin-savedMin));
				if ((nowMin - savedMin) < 1440)
				{
					return false;
				}
			}
		}
		return true;
	}

	public void SaveToolUnlock(UnLockType unlockType,UnLockTime unlockTime,string lockId)
	{
		if (!string.IsNullOrEmpty (lockId)) {

			Debug.Log ("SaveToolUnlock---------->" + lockId);

			// UnLockOnce stores 1 for good. UnLockInTime stores the current minute count, worked
			// out the same way as in Islocked, which starts the one-day window. Other modes write
			// nothing.
			if (unlockTime == UnLockTime.UnLockOnce) {
				PlayerPrefs.SetInt (lockId,1);
				PlayerPrefs.Save ();
			} else if (unlockTime == UnLockTime.UnLockInTime) {
				//保存
				long tetnow = System.DateTime.Now.Ticks;
				int nowMin = (int)(tetnow * 10e-8 / 60f);

				Debug.Log ("===============playerprefssave!=====ticks!!====="+System.DateTime.Now.Ticks);

				Debug.Log ("===============playerprefssave!=====now min====="+nowMin);
				PlayerPrefs.SetInt (lockId,nowMin);
				PlayerPrefs.Save ();

			}

		}
	}

	public void SaveRateused()
	{
		PlayerPrefs.SetInt ("rate_us",1);
		PlayerPrefs.Save ();
	}

	public bool GetRateused()
	{
		return PlayerPrefs.GetInt ("rate_us",0) == 1;
	}

	public void SaveLvCompleteCount()
	{
		// Adds one to the stored counter that SelectController tests for multiples of 3.
		PlayerPrefs.SetInt ("lv_complete_count",GetLvCompleteCount()+1);
		PlayerPrefs.Save ();
	}

	public void ResetLvCompleteCount()
	{
		PlayerPrefs.SetInt ("lv_complete_count",0);
		PlayerPrefs.Save ();
	}

	public int GetLvCompleteCount()
	{
		return PlayerPrefs.GetInt ("lv_complete_count",0);
	}

}
