/// <summary>
/// Callback type that takes a TouchEventArgs and returns nothing.
/// </summary>
public delegate void TouchEventHandler(TouchEventArgs args);
