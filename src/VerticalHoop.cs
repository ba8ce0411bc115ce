/*
 * Slides the inner hoop's local y between -bound and bound. MoveHoop adds factor times the frame
 * time. A start rate r puts the hoop at y = bound × r, so bound 2 and rate -0.5 give y = -1.
 */
using UnityEngine;

public class VerticalHoop : MovingHoop<VerticalHoop>
{
	public override float GetMaxHeight()
	{
		return 5.0f;
	}

	public override float GetNextMaxHeight(IHoop next)
	{
		// The hoop moves by up to bound above its position.
		if (next is LateralHoop)
		{
			return base.GetNextMaxHeight(next) + 4.0f;
		}

		if (next is VerticalHoop)
		{
			return base.GetNextMaxHeight(next) + 3.0f;
		}

		// Any other kind of next hoop gets 5 above the base allowance.
		return base.GetNextMaxHeight(next) + 5.0f;
	}

	protected override void MoveHoop(float factor)
	{
		Vector3 position = hoop.transform.localPosition;

		position.y += factor * Time.deltaTime;

		hoop.transform.localPosition = position;
	}

	protected override float GetMovingParameter()
	{
		return hoop.transform.localPosition.y;
	}

	protected override void SetStartPosition(float rate)
	{
		hoop.transform.localPosition = new Vector3(hoop.transform.localPosition.x, bound * rate, hoop.transform.localPosition.z);
	}
}
