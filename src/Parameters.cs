using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Difficulty values: a challenge's own values where it sets them, else each value eases from
/// easy to hard as the endless score grows.
/// </summary>
public static class Parameters
{
	/// <summary>
	/// The score at which every value reaches its hard end.
	/// </summary>
	private const float HARD_SCORE = 100.0f;

	/// <summary>
	/// Name, then the easy and the hard value.
	/// </summary>
	private static Dictionary<string, float[]> values = new Dictionary<string, float[]>()
	{
		{ "Scroll Speed", new float[] { 4.0f, 6.0f } },
		{ "Gravity", new float[] { -40.0f, -40.0f } },
		{ "Flap Force", new float[] { 12.0f, 12.0f } },
		{ "Hoop Width", new float[] { 0.8f, 0.6f } },
		{ "Hoop Angle", new float[] { 0.0f, 1.0f } },
		{ "Hoop Height", new float[] { 0.3f, 1.0f } },
		{ "Moving Hoop Probability", new float[] { 0.1f, 0.6f } },
		{ "Lateral Hoop Probability", new float[] { 0.5f, 0.5f } }
	};

	public static float SampleParameter(string name)
	{
		if (!Kernel.i.IsEndless())
		{
			Challenge challenge = Kernel.i.GetChallenge();
			switch (name)
			{
			case "Scroll Speed":
				return challenge.scrollSpeed;
			case "Gravity":
				return challenge.gravity;
			case "Flap Force":
				return challenge.flapForce;
			}
		}

		float[] range = values[name];
		return Mathf.Lerp(range[0], range[1], Kernel.i.GetScore() / HARD_SCORE);
	}
}
