using UnityEngine;

/// <summary>
/// Access to the Java side of the Android build.
/// </summary>
public static class AndroidHelper
{
    /// <summary>
    /// The Java purchase manager; its static int platformCode names the store.
    /// </summary>
    public static AndroidJavaClass getIapManagerAndroidObject()
    {
        return new AndroidJavaClass("IapManager");
    }
}
