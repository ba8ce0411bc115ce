/*
 * Drives hoops that oscillate. Each frame, Update reads a parameter from the subclass, turns back
 * at -bound or bound, and asks the subclass to move by direction times speed. Speed, bound and
 * direction come from a fresh AbstractHoop's defaults or from a given one. The subclass then turns
 * a start rate from -1 to 1 into a position.
 */
using UnityEngine;

/// <summary>
/// A hoop that moves back and forth between -bound and bound at its speed.
/// </summary>
public abstract class MovingHoop<T> : Hoop<T> where T : MovingHoop<T>
{
	[SerializeField]
	protected Transform line;

	protected float bound;
	private float speed;
	private float direction;

	protected override void SetRandom()
	{
		base.SetRandom();

		// A new AbstractHoop only supplies the default speed and bound here.
		AbstractHoop defaults = new AbstractHoop();
		speed = defaults.speed;
		bound = defaults.bound;
		direction = RandomDirection();
		SetStartPosition(Random.Range(-1.0f, 1.0f));
	}

	public override void SetFromAbstract(AbstractHoop abstractHoop)
	{
		base.SetFromAbstract(abstractHoop);

		speed = abstractHoop.speed;
		bound = abstractHoop.bound;

		// Any direction other than random, left or down starts positive.
		if (abstractHoop.startDirection == "random")
			direction = RandomDirection();
		else
			direction = (abstractHoop.startDirection == "left" || abstractHoop.startDirection == "down") ? -1.0f : 1.0f;

		// -1000 marks a random start; otherwise the rate runs from -1 to 1 across the bounds.
		SetStartPosition(abstractHoop.startPosition == -1000.0f ? Random.Range(-1.0f, 1.0f) : abstractHoop.startPosition);
	}

	protected override void OnEnabled()
	{
		base.OnEnabled();
		// The line is shown only while the hoop is handed out from the pool.
		line.gameObject.SetActive(true);
	}

	protected override void OnDisabled()
	{
		base.OnDisabled();
		line.gameObject.SetActive(false);
	}

	private static float RandomDirection()
	{
		return Random.value < 0.5f ? -1.0f : 1.0f;
	}

	private void Update()
	{
		float parameter = GetMovingParameter();
		// The turn is decided before the move, so the parameter can pass the bound by up to one
		// frame's step. For example, bound 1 and speed 2 at 60 frames per second give about 0.033.
		if (parameter >= bound)
			direction = -1.0f;
		else if (parameter <= -bound)
			direction = 1.0f;

		MoveHoop(direction * speed);
	}

	protected abstract void MoveHoop(float factor);

	protected abstract float GetMovingParameter();

	protected abstract void SetStartPosition(float rate);
}
