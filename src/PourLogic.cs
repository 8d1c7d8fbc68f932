/// <summary>
/// On a pour target (bucket, bowl, cup, sieve, mould): fires while a dragged tool is over it.
/// </summary>
public class PourLogic : HoverLogic
{
}
