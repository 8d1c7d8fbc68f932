/// <summary>
/// On a place target (grill, plate, bread, freezer, waffle): fires once when a dragged object is
/// released over it, not while it hovers.
/// </summary>
public class PutLogic : HoverLogic
{
    protected override void Update()
    {
    }

    internal void OnDrop(MySpriteDrag drag)
    {
        if (drag.gameObject != gameObject && IsUnder(drag.HitPoint))
        {
            Hover(drag.gameObject);
        }
    }
}
