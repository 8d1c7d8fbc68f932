using UnityEngine;


/// <summary>
/// Сode destroys the particle system when it ends
/// </summary>
public class ParticleAutoDestruction : MonoBehaviour {
	ParticleSystem[] particleSystems;

	void Start(){
		particleSystems = GetComponentsInChildren<ParticleSystem> ();
	}

	/// <summary>
	/// Destroys the object once every child system reports stopped. With no child systems allStopped
	/// stays true, so the object is destroyed on its first Update.
	/// </summary>
	void Update () {
		bool allStopped = true;
		foreach (var p in particleSystems) {
			if (!p.isStopped) {
				allStopped = false;
			}
		}
		if (allStopped) {
			Destroy (gameObject);
		}
	}
}
