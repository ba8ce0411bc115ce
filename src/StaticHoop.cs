/// <summary>
/// A fixed hoop with max height 7. The allowance for the next hoop adds 5 if it is lateral, 4 if
/// vertical, and 6 otherwise.
/// </summary>
public class StaticHoop : Hoop<StaticHoop>
{
	public override float GetMaxHeight()
	{
		return 7.0f;
	}

	public override float GetNextMaxHeight(IHoop next)
	{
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
}
