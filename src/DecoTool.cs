using UnityEngine;
using DG.Tweening;

/// <summary>
/// On a placed topping (prefab Deco). With isAutoFall it drops falloffset units once it starts.
/// </summary>
public class DecoTool : MonoBehaviour
{
    public bool isAutoFall;
    public float falloffset = 0.5f;

    void Start()
    {
        if (isAutoFall)
        {
            transform.DOMoveY(transform.position.y - falloffset, 0.5f).SetEase(Ease.InQuad);
        }
    }
}
