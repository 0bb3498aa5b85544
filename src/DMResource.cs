using UnityEngine;

/// <summary>The studio's helpers for loaded resources.</summary>
public class DMResource
{
	private static DMResource _instance;

	public static DMResource instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new DMResource();
			}
			return _instance;
		}
	}

	/// <summary>Plays every particle system in the object and its children from the start.</summary>
	public void PlayParticle(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}
		foreach (ParticleSystem particle in obj.GetComponentsInChildren<ParticleSystem>(true))
		{
			particle.Stop();
			particle.Play();
		}
	}
}
