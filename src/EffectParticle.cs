using UnityEngine;

/// <summary>
/// A power-up particle effect on a runner. Switched off, its particles stop and the object is
/// destroyed once the last ones have faded.
/// </summary>
public class EffectParticle : MonoBehaviour
{
	public float fadeOutTime = 1f;

	private ParticleSystem[] _particles;
	private float[] _emissionRates;

	void Awake()
	{
		_particles = GetComponentsInChildren<ParticleSystem>(true);
		_emissionRates = new float[_particles.Length];
		for (int i = 0; i < _particles.Length; i++)
		{
			_emissionRates[i] = _particles[i].emissionRate;
		}
	}

	public void enable(bool state)
	{
		for (int i = 0; i < _particles.Length; i++)
		{
			_particles[i].emissionRate = state ? _emissionRates[i] : 0f;
		}

		if (!state)
		{
			Destroy(gameObject, fadeOutTime);
		}
	}
}
