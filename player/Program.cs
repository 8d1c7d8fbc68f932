using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The Unity player's part for the launch: the first scene holds a GameObject with LaunchScene.
/// Frames run until the home scene is requested or 15 simulated seconds have passed. The log,
/// scene loads included, goes to the console.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.AddScene("LaunchScene", () => new GameObject("LaunchScene").AddComponent<LaunchScene>(), 0);
        SceneManager.LoadScene("LaunchScene");
        while (!Host.Loaded.Contains(MySceneManager.HomeScene) && Time.time < 15f)
        {
            Host.Frame();
        }
        Debug.Log("[player] stopped at " + Time.time.ToString("0.00") + " s");
    }
}
