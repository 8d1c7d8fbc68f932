using System;
using UnityEngine;

/// <summary>
/// The loading overlay. While it is up it is Loading.current; the page that was loaded takes it
/// down with Remove once it is ready.
/// </summary>
public class Loading : MonoBehaviour
{
    public static Loading current;

    public event Action<Loading> OnRemoved;

    private void OnEnable()
    {
        current = this;
    }

    private void OnDestroy()
    {
        if (current == this)
        {
            current = null;
        }
    }

    public void Remove()
    {
        if (current == this)
        {
            current = null;
        }
        Destroy(gameObject);
        if (OnRemoved != null)
        {
            OnRemoved(this);
        }
    }
}
