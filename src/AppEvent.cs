/// <summary>
/// Names of the events sent through Messenger; each value equals its name.
/// </summary>
public static class AppEvent
{
    public const string EVENT_CLICK_START_BTN = "EVENT_CLICK_START_BTN";
    public const string EVENT_CLICK_EATAGAIN_BTN = "EVENT_CLICK_EATAGAIN_BTN";
    public const string event_unlock_decoration = "event_unlock_decoration";
    public const string event_unlock_food = "event_unlock_food";
    public const string event_unlock_all = "event_unlock_all";
    public const string event_unlock_omelette = "event_unlock_omelette";
}
