/// <summary>
/// On a paint target: fires every frame while the painter is over it; each call paints one point.
/// </summary>
public class PaintLogic : HoverLogic
{
}
