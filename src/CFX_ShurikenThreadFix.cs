/*
 * Turns emission off on every child particle system in Awake, then one frame later turns it back
 * on and restarts each system with its children, so they all start emitting on the same frame.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Uniform emission
/// </summary>
public class CFX_ShurikenThreadFix : MonoBehaviour {
    ParticleSystem[] systems;
#region MONO
	void Awake ()
    {
        systems = GetComponentsInChildren<ParticleSystem>();
        foreach (var system in systems)
        {
            system.enableEmission = false;
        }
        StartCoroutine("WaitFrame");
	}
#endregion

    System.Collections.IEnumerator WaitFrame ()
    {
        yield return null;
        foreach (var system in systems)
        {
            system.enableEmission = true;
            system.Play(true);
        }
    }
}
