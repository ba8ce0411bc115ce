/*
 * Places hoops and coins along the track, using its own transform as a cursor that marks where the
 * last hoop went. A new game disables everything still queued, rewinds the cursor to x -6, and
 * lays out either one endless hoop or a whole challenge course. In endless mode Update keeps
 * adding hoops as the camera advances. Hoops are chained through SetNext, and OnHoopPassed walks
 * that chain.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class responsible for spawning hoops.
/// </summary>
public class HoopSpawner : Singleton<HoopSpawner>, Kernel.INewGame, Kernel.IPassHoop
{
	public const float SPAWN_DISTANCE = 9.0f;

	private IHoop currentHoop;

	private IHoop latestHoop;

	private int hoopsSpawned;

	private int nextCoinSpawnsIn;

	Queue<IHoop> hoops = new Queue<IHoop>();

	Queue<Coin> coins = new Queue<Coin>();

	public IHoop GetCurrentHoop()
	{
		return currentHoop;
	}

	public int GetHoopsSpawned()
	{
		return hoopsSpawned;
	}

	/// <summary>
	/// Resets the spawner.
	/// </summary>
	public void OnNewGame()
	{
		hoopsSpawned = 0;
		transform.position = new Vector3(-6.0f, 0.0f, transform.position.z);

		while (hoops.Count > 0)
		{
			hoops.Dequeue().Disable();
		}

		while (coins.Count > 0)
		{
			coins.Dequeue().Disable();
		}

		latestHoop = null;

		SpawnStartHoops();
	}

	/// <summary>
	/// Spawns hoops if necessary.
	/// </summary>
	void Update()
	{
		if (Kernel.i.IsEndless())
		{
			// Spawns at most one hoop per frame, each SPAWN_DISTANCE further right than the
			// cursor.
			if (transform.position.x < GameCamera.i.GetUpperBound())
			{
				SpawnHoop();
			}
		}

		// Coins are enqueued in increasing x, so only the front one needs checking against the
		// camera's lower bound.
		while (coins.Count > 0 && coins.Peek().transform.position.x < GameCamera.i.GetLowerBound() - 2.0f)
		{
			coins.Dequeue().Disable();
		}
	}

	private void SpawnHoop()
	{
		IHoop hoop = SampleHoop();

		transform.position = NextPosition(latestHoop, hoop);
		hoop.SetPosition(transform.position);

		ChainHoop(hoop);

		if (ABTest.GetGroup() != ABTest.Group.Collectables)
			return;

		// Coin countdown: 0 only rolls a new count of 2 to 4, 1 places a coin and rolls again, and
		// higher values count down. A count of 3 therefore places a coin with the third hoop after
		// it.
		if (nextCoinSpawnsIn == 0)
		{
			nextCoinSpawnsIn = Random.Range(2, 5);
		}
		else if (nextCoinSpawnsIn == 1)
		{
			nextCoinSpawnsIn = Random.Range(2, 5);

			Coin coin = RecyclableMonoBehaviour<Coin>.Get();
			coins.Enqueue(coin);
			// The coin sits halfway to the next spawn slot, at a random height between -5 and 5.
			coin.transform.position = new Vector3(transform.position.x + 4.5f, (Random.value * 10.0f) - 5.0f, transform.position.z);
		}
		else
		{
			nextCoinSpawnsIn--;
		}
	}

	private void ChainHoop(IHoop hoop)
	{
		hoopsSpawned++;
		if (latestHoop != null)
		{
			latestHoop.SetNext(hoop);
		}

		latestHoop = hoop;
		hoops.Enqueue(hoop);
	}

	/// <summary>
	/// Randomizes the position of the next hoop.
	/// </summary>
	private Vector3 NextPosition(IHoop lastHoop, IHoop nextHoop)
	{
		Vector3 position = new Vector3(transform.position.x + SPAWN_DISTANCE, 0.0f, transform.position.z);

		// Height is a random fraction of the hoop type's maximum, mirrored below zero half the
		// time, then capped from above by the previous hoop. With factor 1, max 6.5 and value 0.4
		// the height is 2.6, cut to 2 if the last hoop is lateral at -3 and the next is lateral
		// too.
		position.y = Parameters.SampleParameter("Hoop Height") * nextHoop.GetMaxHeight() * Random.value;

		if (Random.value < 0.5f)
		{
			position.y = -position.y;
		}

		if (lastHoop != null)
		{
			position.y = Mathf.Min(position.y, lastHoop.GetNextMaxHeight(nextHoop));
		}

		return position;
	}

	public void OnHoopPassed(int swish)
	{
		currentHoop.Pass(swish);

		currentHoop = currentHoop.GetNext();
	}

	public void SpawnStartHoops()
	{
		if (Kernel.i.IsEndless())
		{
			SpawnHoop();

			currentHoop = latestHoop;

			currentHoop.Activate();
		}
		else
		{
			SpawnChallengeHoops();
		}
	}

	private void SpawnChallengeHoops()
	{
		Challenge challenge = Kernel.i.GetChallenge();

		bool first = true;

		foreach (AbstractHoop abstractHoop in challenge.hoops)
		{
			// The cursor advances even for an unrecognised type, whose hoop is skipped; the first
			// recognised hoop becomes the active one.
			transform.position = new Vector3(transform.position.x + abstractHoop.distance, abstractHoop.height, transform.position.z);

			IHoop hoop = null;

			switch (abstractHoop.type)
			{
			case "static":
				hoop = RecyclableMonoBehaviour<StaticHoop>.Get();
				break;
			case "vertical":
				hoop = RecyclableMonoBehaviour<VerticalHoop>.Get();
				break;
			case "lateral":
				hoop = RecyclableMonoBehaviour<LateralHoop>.Get();
				break;
			case "wtf":
				hoop = RecyclableMonoBehaviour<WTFHoop>.Get();
				break;
			}

			if (hoop != null)
			{
				hoop.SetFromAbstract(abstractHoop);
				
				// Set position
				hoop.SetPosition(transform.position);

				// Setup
				ChainHoop(hoop);

				if (first)
				{
					currentHoop = latestHoop;
					currentHoop.Activate();
					first = false;
				}
			}
		}

		transform.position = new Vector3(transform.position.x + challenge.finishDistance, 0.0f, transform.position.z);
		FinishLine.i.transform.position = new Vector3(transform.position.x, 0.0f, FinishLine.i.transform.position.z);
	}

	public static IHoop SampleHoop()
	{
		if (Random.value < Parameters.SampleParameter("Moving Hoop Probability"))
		{
			if (Random.value < Parameters.SampleParameter("Lateral Hoop Probability"))
			{
				return RecyclableMonoBehaviour<LateralHoop>.Get();
			}

			return RecyclableMonoBehaviour<VerticalHoop>.Get();
		}

		return RecyclableMonoBehaviour<StaticHoop>.Get();
	}
}
