/*
 * At Start, puts a LockIcon child named "rewardIcon" on a range of items in m_utils and configures
 * each one from this manager's fields. Nothing is locked when the IAP unlock for m_lockContent
 * under m_lockKey is already recorded, and items whose per-item key is already unlocked are
 * skipped. Insert mode locks only every other item in the range. Requeset forwards a tap on an
 * item to its rewardIcon.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class RewardManager: MonoBehaviour
{
    public enum LockType
    {
        Order,
        Insert,
        
    }
    public List<GameObject> m_utils;
	public string m_lockKey;
    public string m_lockSufKey;
    public Vector2 m_lockOffset;
    /// <summary>
    /// The range is inclusive. An end of -1 means the last index of m_utils; it is replaced on the
    /// first AddLock and keeps that value afterwards.
    /// </summary>
    public int m_beginIndex = 1;
    public int m_endIndex = -1;
    public float m_lockScale = 1;

    public LockType m_lockType = LockType.Insert;

	public UnlockManager.UnLockType m_unlockType;
	public UnlockManager.UnlockContent m_lockContent;
	public int foodID;

	public List<LockIcon> m_rewardList = new List<LockIcon>();

    public int picID = 1;

	// Use this for initialization
	void Start()
    {
        AddLock(picID);
    }

    // Update is called once per frame
    void Update()
    {

    }

	void OnDestroy()
	{
        m_utils.Clear();
        m_rewardList.Clear();

    }

	public void AddLock(int selectID)
	{
        // When the content was bought, the method returns before m_rewardList is cleared.
        if (!UnlockManager.instance.Islocked(m_lockContent, UnlockManager.UnLockType.UnLockIap, UnlockManager.UnLockTime.UnLockInTime, m_lockKey))
        {
            Debug.Log("==========iap purchased ==" + m_lockKey);
            return;
        }

        int len = m_utils.Count;


        if(m_endIndex == -1)
        {
            m_endIndex = len-1;
        }
		m_rewardList.Clear();
        int selected = 0;
		Debug.Log("==========m_beginIndex " + m_beginIndex);
		Debug.Log("==========m_endIndex " + m_endIndex);
		// selected counts positions from 0. In Insert mode, odd positions get a null entry; for
		// example, a range from 1 to 5 checks indices 1, 3 and 5 and adds nulls for 2 and 4.
		for (int i = m_beginIndex; i <= m_endIndex; i++, selected++)
		{
			if(m_lockType ==LockType.Insert && selected%2 ==1)
			{
				m_rewardList.Add(null);
				continue;
			}
			// The per-item key joins the strings and the index; for example "bg", "_" and 3 give
			// "bg_3". Unlocked items add no entry, so list positions line up with the range only
			// when every checked item is locked.
			if (UnlockManager.instance.Islocked(UnlockManager.UnlockContent.None, UnlockManager.UnLockType.UnLockVideo, UnlockManager.UnLockTime.UnLockInTime, m_lockKey + m_lockSufKey +i))
			{
                Debug.Log("==========lock " + i);
                GameObject node = m_utils[i];
                GameObject go = null;


                // An existing rewardIcon child is reused, so calling AddLock again does not stack
                // icons. A selectID of 2 loads ScreenLock, and any other value loads RewardLock.
                if (node.transform.Find("rewardIcon") != null)
                {
                    go = node.transform.Find("rewardIcon").gameObject;
                }
                else
                {
                    if (selectID == 2)
                    {
                        go = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/ScreenLock") as GameObject);
                    }
                    else
                    {
                        go = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/RewardLock") as GameObject);
                    }

                }


               // Both this reuse check and Requeset find the icon by this name.
               go.name = "rewardIcon";
				var rewardIcon = go.GetComponent<LockIcon>();
				rewardIcon.unlockContent = m_lockContent;
				rewardIcon.id = m_lockKey + m_lockSufKey + i;
				rewardIcon.lockImgPos = m_lockOffset;
                rewardIcon.lockImgScale = m_lockScale;
                rewardIcon.foodID = foodID;
				// The fields are set before SetLocked because the lock image reads the offset and
				// scale only when it is built.
				rewardIcon.unlockType = m_unlockType;

                go.transform.SetParent(node.transform);
				go.transform.localPosition = Vector3.zero;

                // With a selectID of 1 the icon appears at full size; otherwise it grows from zero
                // to full size over one second with DOTween.
                if (selectID != 1)
                {
                    go.transform.localScale = Vector3.zero;
                    go.transform.DOScale(Vector3.one, 1f);
                }
                else
                {
                    go.transform.localScale = Vector3.one;
                }

				rewardIcon.SetLocked();
				m_rewardList.Add(rewardIcon);
			}
		}

	}

	/// <summary>
	/// Returns false when the item has no rewardIcon child; otherwise it returns the LockIcon's own
	/// Requeset result.
	/// </summary>
	public bool Requeset(GameObject go, int index = 0, bool showShop= true)
	{
		var tfIcon = go.transform.Find("rewardIcon");
		if (tfIcon != null)
		{
			return tfIcon.GetComponent<LockIcon>().Requeset(showShop);
		}
		return false;
	}
}
