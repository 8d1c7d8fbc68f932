/// <summary>
/// On the pot and on the mixing tools: the pot fires while a spoon or stick is over it; a tool reports leaving.
/// </summary>
public class MixLogic : HoverLogic
{
}
