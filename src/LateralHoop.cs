/*
 * Moving hoop that slides along its local x axis, with its start set from bound and its line
 * turned 90 degrees from the hoop's angle.
 */
using UnityEngine;

public class LateralHoop : MovingHoop<LateralHoop>
{
	protected override void SetRandom()
	{
		base.SetRandom();

		line.transform.eulerAngles = new Vector3(0.0f, 0.0f, hoop.transform.eulerAngles.z + 90.0f);
	}

	public override float GetMaxHeight()
	{
		return 6.5f;
	}

	public override float GetNextMaxHeight(IHoop next)
	{
		// The following hoop may sit up to 5, 4 or 6 units above this one, for lateral, vertical
		// and other types respectively.
		if (next is LateralHoop)
		{
			return base.GetNextMaxHeight(next) + 5.0f;
		}

		if (next is VerticalHoop)
		{
			return base.GetNextMaxHeight(next) + 4.0f;
		}

		return base.GetNextMaxHeight(next) + 6.0f;
	}

	protected override void MoveHoop(float factor)
	{
		Vector3 position = hoop.transform.localPosition;

		position.x += factor * Time.deltaTime;

		hoop.transform.localPosition = position;
	}

	protected override float GetMovingParameter()
	{
		return hoop.transform.localPosition.x;
	}


	protected override void SetStartPosition(float rate)
	{
		hoop.transform.localPosition = new Vector3(bound * rate, hoop.transform.localPosition.y, hoop.transform.localPosition.z);
	}
}
