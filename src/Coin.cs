/*
 * A recyclable coin whose enable and disable hooks switch its renderer and collider together.
 * Collecting it credits CollectableCenter, spawns a CoinCollect effect at the coin's position,
 * then disables the coin.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer), typeof(CircleCollider2D))]
public class Coin : RecyclableMonoBehaviour<Coin>
{
	private SpriteRenderer spriteRenderer;
	private CircleCollider2D circleCollider;

	private void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		circleCollider = GetComponent<CircleCollider2D>();
	}

	protected override void OnEnabled()
	{
		spriteRenderer.enabled = true;
		circleCollider.enabled = true;
	}

	protected override void OnDisabled()
	{
		spriteRenderer.enabled = false;
		circleCollider.enabled = false;
	}

	public void Collect()
	{
		CollectableCenter.i.AddCoin();
		CoinCollect c = CoinCollect.Get();
		// The position is copied before Disable, while the coin is still in place.
		c.transform.position = transform.position;
		Disable();
	}
}
