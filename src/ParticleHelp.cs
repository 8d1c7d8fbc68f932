/*
 * Puts the first configured texture into the sibling Particle2DSystem when both exist. It then
 * counts elapsed time until the timer reaches that system's default duration.
 */
using UnityEngine;

public class ParticleHelp : MonoBehaviour
{
	public Texture[] textures;

	private float m_timer;
	private float m_duration;

	// Use this for initialization
	void Start ()
	{
		if (gameObject.GetComponent<Particle2DSystem> () && textures.Length > 0) {
			gameObject.GetComponent<Particle2DSystem> ().configValues.texture = textures [0];
		}

		m_timer = 0f;
		m_duration = gameObject.GetComponent<Particle2DSystem> ().configValues.defaultDuration;
	}

	// Update is called once per frame
	void Update ()
	{
		if (m_timer < m_duration) {
			m_timer += Time.deltaTime;
		}
	}
}
