/*
 * Base for pooled hoops. It sets a hoop's angle, net width and trigger side, makes the hoop live
 * when it becomes current, and fades it out once passed. Each hoop links to the next, and Pass
 * activates that next hoop, so the current hoop is fully opaque and solid while hoops ahead stay
 * faded. Layout comes either from random sampling via Parameters in OnEnabled, or from a
 * challenge's AbstractHoop, whose pass is also reported back to the challenge.
 */
using UnityEngine;
using System.Collections;

public abstract class Hoop<T> : RecyclableMonoBehaviour<T>, IHoop where T : Hoop<T>
{
	#region Inspector References
	[SerializeField]
	protected Transform hoop;

	[SerializeField]
	protected Transform net;

	[SerializeField]
	protected Transform trigger;

	[SerializeField]
	protected SpriteRenderer front;

	[SerializeField]
	protected SpriteRenderer back;

	[SerializeField]
	protected Sprite frontNewDesign;

	[SerializeField]
	protected Sprite backNewDesign;

	[SerializeField]
	private Collider2D[] colliders;

	[SerializeField]
	private ParticleSystem swishParticles;
	#endregion
		
	private IHoop next = null;
	
	/// <summary>
	/// Tilt limits in degrees for forward and backward angles; GetHoopAngle rounds its results to
	/// the resolution steps below.
	/// </summary>
	private const float maxFrontAngle = 67.4f;
	private const float maxBackAngle = 44.9f;

	private const float angleFrontResolution = 15.0f;
	private const float angleBackResolution = 10.0f;

	private AbstractHoop source;

	[SerializeField]
	private Material newDesignSwishMaterial;

	public abstract float GetMaxHeight();

	/// <summary>
	/// Resets the hoop.
	/// </summary>
	private void ResetSprites()
	{
		Color tempFrontColor = front.color;

		// An idle hoop shows at 30% opacity until Activate raises it to full.
		tempFrontColor.a = 0.3f;
		front.color = tempFrontColor;
		back.color = tempFrontColor;

		front.enabled = true;
		back.enabled = true;
	}

	/// <summary>
	/// Enables the colliders.
	/// </summary>
	private void EnableColliders()
	{
		for (int i = 0; i < colliders.Length; i++)
		{
			colliders[i].enabled = true;
		}
	}

	/// <summary>
	/// Disables the colliders.
	/// </summary>
	private void DisableColliders()
	{
		for (int i = 0; i < colliders.Length; i++)
		{
			colliders[i].enabled = false;
		}
	}

	protected override void OnEnabled()
	{
		// Stops a fade still running from this object's previous use, and clears the dissolve and
		// the next link it left behind.
		StopAllCoroutines();

		front.material.SetFloat("_DissolveRate", 0.0f);
		back.material.SetFloat("_DissolveRate", 0.0f);

		next = null;
		ResetSprites();
		SetRandom();

		net.transform.localScale = new Vector3(
			net.transform.localScale.x,
			0.5f,
			net.transform.localScale.z);
	}

	public void Activate()
	{
		Color tempFrontColor = front.color;

		tempFrontColor.a = 1.0f;
		front.color = tempFrontColor;
		back.color = tempFrontColor;
		EnableColliders();
	}

	public void Pass(int swish)
	{
		DisableColliders();
		// A swish above 3 burns the hoop away. Below 2 the method stops after the challenge
		// notice, so neither the effects nor the swish particles play.
		StartCoroutine(FadeOut(swish > 3));
		if (next != null)
		{
			next.Activate();
		}

		if (!Kernel.i.IsEndless())
		{
			Kernel.i.GetChallenge().TriggerAbstractHoop(source);
		}

		if (swish < 2)
			return;

		// Fever group only: a swish of 2 spawns a smoke puff, 3 adds an explosion, and 4 or more
		// spawns a big explosion, all at the net.
		if (ABTest.GetGroup() == ABTest.Group.Fever)
		{
			if (swish == 2)
			{
				SmokePuff smoke = RecyclableMonoBehaviour<SmokePuff>.Get();
				smoke.transform.position = net.transform.position;
			}
			else if (swish == 3)
			{
				SmokePuff smoke = RecyclableMonoBehaviour<SmokePuff>.Get();
				smoke.transform.position = net.transform.position;

				Explosion explosion = RecyclableMonoBehaviour<Explosion>.Get();
				explosion.transform.position = net.transform.position;
			}
			else
			{
				BigExplosion explosion = RecyclableMonoBehaviour<BigExplosion>.Get();
				explosion.transform.position = net.transform.position;
			}
		}

		swishParticles.Play();
	}

	protected override void OnDisabled()
	{
		front.enabled = false;
		back.enabled = false;
		DisableColliders();
	}

	/// <summary>
	/// Makes the hoop fade out.
	/// </summary>
	protected virtual IEnumerator FadeOut(bool burn)
	{
		while (front.color.a > 0.0f)
		{
			Color c = front.color;

			// Opacity drops by 2 per second, so a fully active hoop fades in about half a second.
			// Meanwhile the net grows by the frame time on every axis, and with burn the dissolve
			// rate follows 1 minus opacity.
			c.a = Mathf.Clamp01(c.a - 2 * Time.deltaTime);

			front.color = c;
			back.color = c;

			if (burn && ABTest.GetGroup() == ABTest.Group.Fever)
			{
				float rate = 1f - c.a;
				front.material.SetFloat("_DissolveRate", rate);
				back.material.SetFloat("_DissolveRate", rate);
			}

			net.transform.localScale += Time.deltaTime * Vector3.one;

			yield return null;
		}

		Disable();
	}

	/// <summary>
	/// Sets the position of the hoop.
	/// </summary>
	public void SetPosition(Vector3 position)
	{
		transform.position = position;
	}

	public float GetX()
	{
		return transform.position.x;
	}

	public void SetNext(IHoop hoop)
	{
		next = hoop;
	}

	public IHoop GetNext()
	{
		return next;
	}

	public virtual float GetNextMaxHeight(IHoop next)
	{
		return transform.position.y;
	}

	protected virtual void SetRandom()
	{
		hoop.transform.eulerAngles = new Vector3(0, 0, GetHoopAngle());

		net.transform.localScale = new Vector3(Parameters.SampleParameter("Hoop Width"), 0.5f, 0.5f);
		trigger.transform.localPosition = new Vector3(4.0f, 0.0f, 0.0f);
	}

	public static float GetHoopAngle()
	{
		float factor = Parameters.SampleParameter("Hoop Angle");

		// The sampled factor is capped at 1, which keeps angles within the limits above.
		if (factor > 1.0f)
			factor = 1.0f;
		
		float sample = Random.value;

		if (sample < 0.5f)
		{
			// Lower half, e.g. sample 0.25 with factor 1: 0.5 × 67.4 = 33.7, which rounds to the
			// nearest 15 as 30 degrees.
			sample = sample * 2 * factor * maxFrontAngle;
			return Mathf.Round(sample / angleFrontResolution) * angleFrontResolution;
		}

		// The upper half maps to 0..-44.9 at 10-degree steps; e.g. sample 0.9, factor 1 gives
		// -35.92, rounded to -40.
		sample = -(sample - 0.5f) * 2 * factor * maxBackAngle;
		return Mathf.Round(sample / angleBackResolution) * angleBackResolution;
	}

	public virtual void SetFromAbstract(AbstractHoop abstractHoop)
	{
		source = abstractHoop;

		hoop.transform.eulerAngles = new Vector3(0, 0, abstractHoop.angle);

		net.transform.localScale = new Vector3(abstractHoop.width, 0.5f, 0.5f);

		// fromRight puts the trigger at local x -4; otherwise it sits at +4, as in SetRandom.
		if (abstractHoop.fromRight)
			trigger.transform.localPosition = new Vector3(-4.0f, 0.0f, 0.0f);
		else
			trigger.transform.localPosition = new Vector3(4.0f, 0.0f, 0.0f);
	}

	void IHoop.Disable()
	{
		Disable();
	}
}
