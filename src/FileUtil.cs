using UnityEngine;

/// <summary>
/// WWW URL prefixes of the streaming-assets and persistent-data folders; a file name is appended.
/// </summary>
public static class FileUtil
{
    public static string streamingAssetPath
    {
        get { return "file://" + Application.streamingAssetsPath + "/"; }
    }

    public static string persistentDataPath
    {
        get { return "file://" + Application.persistentDataPath + "/"; }
    }
}
