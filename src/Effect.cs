using UnityEngine;

/// <summary>
/// UI effects shared by the scene changes.
/// </summary>
public static class Effect
{
    /// <summary>
    /// Plays the disappear effect of every active UI before the scene goes.
    /// </summary>
    public static void DisAppearUI()
    {
        foreach (UIEffect ui in Object.FindObjectsOfType<UIEffect>())
        {
            ui.Disappear();
        }
    }
}
