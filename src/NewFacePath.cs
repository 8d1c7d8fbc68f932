/*
 * Groups face-part path strings together with an integer type index.
 */
using UnityEngine;

public struct NewFacePath
{
    public string faceIcon;
    public string ear;
    public string eye;
    public string nose;
    public string face;
    public int typeIndex;
}
