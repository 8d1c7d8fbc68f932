// Stand-in for the ScribbleCheckData asset of the painter: the part of a canvas that counts towards completion.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rectangles in canvas coordinates (0..1 from the bottom left) that PaintCompleteChecker counts.
/// Empty means the whole canvas.
/// </summary>
[System.Serializable]
public class ScribbleCheckData
{
    public List<Rect> areas = new List<Rect>();
}
