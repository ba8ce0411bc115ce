/*
 * Every instance joins a static set, so one static call can fade them all. FadeOut turns on
 * Update, which lowers alpha by FADE_SPEED per second until it clamps at 0 and turns itself off.
 * FadeIn stops any fade and snaps alpha back to 1. Instances leave the set when destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(SpriteRenderer))]
public class FadingSprite : MonoBehaviour {
	private SpriteRenderer spriteRenderer;
	public const float FADE_SPEED = 1f;

	private static HashSet<FadingSprite> faders = new HashSet<FadingSprite>();

	void Awake () {
		spriteRenderer = GetComponent<SpriteRenderer>();
		faders.Add(this);
		// Update stays off until FadeOut turns it on.
		enabled = false;
	}

	void OnDestroy()
	{
		faders.Remove(this);
	}

	public static void FadeOut()
	{
		foreach(FadingSprite f in faders)
			f.SetInvisible();
	}

	public static void FadeIn()
	{
		foreach(FadingSprite f in faders)
			f.SetVisible();
	}

	private void SetVisible()
	{
		enabled = false;
		Color c = spriteRenderer.color;
		c.a = 1;
		spriteRenderer.color = c;
	}

	private void SetInvisible()
	{
		enabled = true;
	}

	void Update()
	{
		Color c = spriteRenderer.color;
		// At FADE_SPEED 1, a sprite at full alpha takes about one second of scaled time to vanish.
		c.a -= FADE_SPEED * Time.deltaTime;
		if(c.a < 0)
		{
			enabled = false;
			c.a = 0;
		}
		spriteRenderer.color = c;
	}
}
