using UnityEngine;

/// <summary>
/// Base of an item's press effect; subclasses animate and call the base.
/// </summary>
public class ItemEffectBase : MonoBehaviour
{
    public virtual void BeginEffect()
    {
    }

    public virtual void EndEffect()
    {
    }
}
