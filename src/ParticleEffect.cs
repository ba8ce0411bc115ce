using UnityEngine;

/// <summary>
/// A pooled effect: plays its particles when handed out and returns to the pool once they have
/// played.
/// </summary>
public abstract class ParticleEffect<T> : RecyclableMonoBehaviour<T> where T : ParticleEffect<T>
{
	[SerializeField]
	private ParticleSystem particles;

	private bool playing;

	protected override void OnEnabled()
	{
		particles.Play();
		playing = true;
	}

	protected override void OnDisabled()
	{
		particles.Stop();
		playing = false;
	}

	private void Update()
	{
		if (playing && !particles.isPlaying)
			Disable();
	}
}
