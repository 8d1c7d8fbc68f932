using UnityEngine;

/// <summary>
/// An int id on a button (the shops tell their buttons apart by it).
/// </summary>
public class BaseObject : MonoBehaviour
{
    public new int tag;
}
