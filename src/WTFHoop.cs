/*
 * Swings the inner hoop's local z angle instead of moving it. GetMovingParameter maps Unity's
 * 0–360 angle to a signed one in angle units, so 330 degrees becomes -30, which is -1.
 */
using UnityEngine;

/// <summary>
/// Rocks its angle between -bound and bound, in units of ANGLE_UNIT degrees.
/// </summary>
public class WTFHoop : MovingHoop<WTFHoop>
{
	private const float ANGLE_UNIT = 30.0f;

	public override float GetMaxHeight()
	{
		return 6.0f;
	}

	public override float GetNextMaxHeight(IHoop next)
	{
		return base.GetNextMaxHeight(next) + 5.0f;
	}

	protected override void MoveHoop(float factor)
	{
		// The rotation is rebuilt from the parameter each frame, so the x and y angles are set to
		// zero.
		hoop.transform.localEulerAngles = new Vector3(0.0f, 0.0f, (GetMovingParameter() + factor * Time.deltaTime) * ANGLE_UNIT);
	}

	protected override float GetMovingParameter()
	{
		float angle = hoop.transform.localEulerAngles.z;
		return (angle > 180.0f ? angle - 360.0f : angle) / ANGLE_UNIT;
	}

	protected override void SetStartPosition(float rate)
	{
		hoop.transform.localEulerAngles = new Vector3(0.0f, 0.0f, bound * rate * ANGLE_UNIT);
	}
}
