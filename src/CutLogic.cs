/// <summary>
/// On a cut target (hint, line, fruit, roll) and on the cutting tool: fires while the knife or cutter is over the target.
/// </summary>
public class CutLogic : HoverLogic
{
}
