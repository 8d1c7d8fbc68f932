/*
 * Holds two effect paths, a head path, transform vectors and an index.
 */
using UnityEngine;

public struct SupriseEffectInfo
{
    public string effectPath;
    public string oriEffectPath;
    public string customHeadPath;
    public Vector3 scale;
    public Vector3 pos;
    public Vector3 rotate;
    public int index;
}
