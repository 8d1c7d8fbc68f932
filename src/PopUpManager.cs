/*
 * A lazily created singleton that keeps a list of open popup transforms and raises OnAdded or
 * OnRemoved as they change. UnlockByVideo adds itself in Start and removes itself in OnDestroy.
 * removeAll clears the list without raising OnRemoved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopUpManager
{
	#region Singleton
	private static PopUpManager m_instance = null;

	PopUpManager() { }

	public static PopUpManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new PopUpManager();
			}
			return m_instance;
		}
	}
	#endregion

	//events
	public event Action<Transform> OnRemoved;
	public event Action<Transform> OnAdded;

	#region view list
	List<Transform> viewList = new List<Transform>();

	public void removeAll()
	{
		viewList.Clear();
	}

	/// <summary>
	/// Only the first match is removed, and the break is needed because the list was changed inside
	/// the foreach.
	/// </summary>
	public void removeView(Transform view)
	{
		foreach (var v in viewList)
		{
			if (v == view)
			{
				viewList.Remove(view);
				if (OnRemoved != null)
				{
					OnRemoved(view);
				}
				break;
			}
		}
	}

	public void addView(Transform view)
	{
		viewList.Add(view);
		if (OnAdded != null)
		{
			OnAdded(view);
		}
	}

	public int getViewCount()
	{
		return viewList.Count;
	}
	#endregion
}
