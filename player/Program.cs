using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The Unity player's part for the launch: the first scene holds a GameObject with LaunchScene.
/// Frames run until the home scene is requested or 15 simulated seconds have passed.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.AddScene("LaunchScene", () => new GameObject("LaunchScene").AddComponent<LaunchScene>(), 0);
        SceneManager.LoadScene("LaunchScene");
        int printed = 0;
        while (true)
        {
            for (; printed < Host.Loaded.Count; printed++)
            {
                Console.WriteLine("[scene] " + Host.Loaded[printed] + " at " + Time.time.ToString("0.00") + " s");
            }
            if (Host.Loaded.Contains(MySceneManager.HomeScene) || Time.time >= 15f)
            {
                break;
            }
            Host.Frame();
        }
    }
}
