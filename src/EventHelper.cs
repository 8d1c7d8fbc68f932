using UnityEngine;

/// <summary>
/// Analytics events. No analytics service is linked, so events go to the log.
/// </summary>
public static class EventHelper
{
    public static void sendEventByScene(string sceneName)
    {
        Debug.Log("Event: scene " + sceneName);
    }
}
