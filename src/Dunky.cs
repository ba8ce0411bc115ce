using UnityEngine;

/// <summary>
/// The player's ball: waits still until the first touch, then flaps on each touch, scores the
/// current hoop's trigger and crashes on anything else solid or on a missed hoop. Its priority puts
/// it back before GameCamera follows it.
/// </summary>
[RequireComponent(typeof(Rigidbody2D), typeof(CircleCollider2D))]
[Kernel.Priority(500)]
public class Dunky : Singleton<Dunky>, Kernel.INewGame, Kernel.IContinue
{
	/// <summary>
	/// Past the current hoop's centre by this much, the hoop is missed.
	/// </summary>
	private const float MISS_DISTANCE = 2.0f;
	private const float CONTINUE_DISTANCE = 6.0f;
	private const float SPIN = 720.0f;

	private Rigidbody2D body;

	private int lastSwish;
	private bool touchedRim;
	private bool notSwishSent;
	private int bounces;

	private bool crashed;
	private bool continued;

	private void Awake()
	{
		body = GetComponent<Rigidbody2D>();
	}

	public float GetPosition()
	{
		return transform.position.x;
	}

	/// <summary>
	/// CanContinue after the first crash (in a challenge only where it has continue), Fail after
	/// another, Midair when the game ends with no crash.
	/// </summary>
	public Kernel.GameOverType GetGameOverType()
	{
		if (!crashed)
			return Kernel.GameOverType.Midair;

		if (!continued && (Kernel.i.IsEndless() || Kernel.i.GetChallenge().hasContinue))
			return Kernel.GameOverType.CanContinue;

		return Kernel.GameOverType.Fail;
	}

	public void OnNewGame()
	{
		crashed = false;
		continued = false;
		bounces = 0;
		PutBack(-GameCamera.BALL_OFFSET);
	}

	public void OnContinue()
	{
		crashed = false;
		continued = true;
		PutBack(HoopSpawner.i.GetCurrentHoop().GetX() - CONTINUE_DISTANCE);
	}

	private void PutBack(float x)
	{
		transform.position = new Vector3(x, 0.0f, transform.position.z);
		transform.eulerAngles = Vector3.zero;
		body.velocity = Vector2.zero;
		body.angularVelocity = 0.0f;
		body.gravityScale = 0.0f;

		lastSwish = 1;
		touchedRim = false;
		notSwishSent = false;
	}

	private void Update()
	{
		if (Kernel.i.GetState() == Kernel.State.Ready && Input.GetMouseButtonDown(0))
		{
			Kernel.i.StartGame();
			Flap();
		}
		else if (Kernel.i.GetState() == Kernel.State.Play)
		{
			if (Input.GetMouseButtonDown(0))
				Flap();

			body.velocity = new Vector2(Parameters.SampleParameter("Scroll Speed"), body.velocity.y);
			// Gravity pulls toward the centre line in challenges that centre it.
			body.gravityScale = (!Kernel.i.IsEndless() && Kernel.i.GetChallenge().gravityCentered && transform.position.y < 0.0f) ? -1.0f : 1.0f;

			IHoop hoop = HoopSpawner.i.GetCurrentHoop();
			if (hoop != null && transform.position.x > hoop.GetX() + MISS_DISTANCE)
				Crash();
		}
	}

	private void Flap()
	{
		float force = Parameters.SampleParameter("Flap Force");
		if (!Kernel.i.IsEndless() && Kernel.i.GetChallenge().flapCentered && transform.position.y > 0.0f)
			force = -force;

		body.velocity = new Vector2(body.velocity.x, force);
		DunkyAnimation.i.Flap();
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (Kernel.i.GetState() != Kernel.State.Play)
			return;

		Coin coin = other.GetComponent<Coin>();
		if (coin != null)
		{
			coin.Collect();
			return;
		}

		if (other.GetComponent<FinishLine>() != null)
		{
			Kernel.i.GameOver(Kernel.GameOverType.Success);
			return;
		}

		IHoop hoop = other.GetComponentInParent<IHoop>();
		if (hoop != null && hoop == HoopSpawner.i.GetCurrentHoop())
		{
			int swish = touchedRim ? 1 : lastSwish + 1;
			lastSwish = swish;
			touchedRim = false;
			notSwishSent = false;
			Kernel.i.PassHoop(swish);
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (Kernel.i.GetState() != Kernel.State.Play)
			return;

		IHoop hoop = collision.collider.GetComponentInParent<IHoop>();
		if (hoop == null)
		{
			Crash();
			return;
		}

		if (hoop != HoopSpawner.i.GetCurrentHoop())
			return;

		touchedRim = true;
		body.angularVelocity = SPIN;
		bounces++;
		SkinUnlocks.i.CheckHoopBounces(bounces);

		if (!Kernel.i.IsEndless() && !notSwishSent)
		{
			notSwishSent = true;
			FinishLine.i.NextIsNotSwish();
		}
	}

	private void Crash()
	{
		crashed = true;
		DunkyAnimation.i.Smash();
		Device.Vibrate();
		Kernel.i.GameOver(GetGameOverType());
	}
}
