/// <summary>
/// Argument of TouchEventHandler; it carries nothing.
/// </summary>
public class TouchEventArgs
{
}
