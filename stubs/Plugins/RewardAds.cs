// Stand-in for the ad and in-app-purchase SDK: the rewarded video, at the root of a prefab
// instantiated under /Canvas. No video plays; it reports itself skipped unless a test says otherwise.
using System;
using UnityEngine;

public class RewardAds : MonoBehaviour
{
    /// <summary>
    /// Test-only: the isSkipped value of the next videos. Reset to true by Host.Reset.
    /// </summary>
    public static bool NextResultSkipped = true;

    /// <summary>
    /// itemName, amount, isSkipped (true when skipped or failed).
    /// </summary>
    public event Action<string, int, bool> OnReward;

    static RewardAds()
    {
        Host.Resetting += () => NextResultSkipped = true;
    }

    private void Start()
    {
        if (OnReward != null)
        {
            OnReward(name, 0, NextResultSkipped);
        }
        Destroy(gameObject);
    }
}
