/*
 * In challenge runs, counts passed hoops and swishes and shows the finish lines and trigger;
 * endless runs hide both and ignore hoops. After each hoop and each announced miss, it asks the
 * current challenge whether a win is still possible and ends the run as soon as it is not. A
 * Success game over plays a translated banner, a sound and staggered particles.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BoxCollider2D))]
public class FinishLine : Singleton<FinishLine>, Kernel.INewGame, Kernel.IPassHoop, Kernel.IGameOver, Kernel.IContinue {
	private BoxCollider2D myCollider;
	[SerializeField]
	private SpriteRenderer[] lines;

	// Challenges
	private int swishes;
	private int notSwishes;
	private int hoops;

	[SerializeField]
	private ParticleSystem[] particles;
	[SerializeField]
	private AudioSource successSound;

	void Awake()
	{
		myCollider = GetComponent<BoxCollider2D>();
	}

	public void OnNewGame()
	{
		swishes = 0;
		notSwishes = 0;
		hoops = 0;

		if(Kernel.i.IsEndless())
		{
			lines[0].enabled = false;
			lines[1].enabled = false;
			myCollider.enabled = false;
		}
		else
		{
			lines[0].enabled = true;
			lines[1].enabled = true;
			myCollider.enabled = true;
		}
	}

	public void OnHoopPassed(int swish)
	{
		if(Kernel.i.IsEndless()) return;

		// Only a swish value above 1 counts as a swish; a value of 1 is a plain pass.
		if(swish > 1) swishes++;
		hoops++;

		// Check Swishes
		ScorePage.i.ChallengeHoop(swishes, hoops);
		// Passes 0 misses, so this check only catches too many swishes, which matters for Equal
		// challenges.
		if(Kernel.i.GetChallenge().CannotWinCondition(swishes, 0))
		{
			// Rolls back the swish so GetSwishes reports the count before the losing hoop; the
			// hoop count stays incremented.
			if(swish > 1) swishes--;
			Kernel.i.GameOver(Dunky.i.GetGameOverType());
		}
	}

	public void OnContinue()
	{
		ScorePage.i.ChallengeHoop(swishes, hoops);
	}

	public void OnGameOver(Kernel.GameOverType type)
	{
		switch(type)
		{
			case Kernel.GameOverType.Success:
			StartCoroutine(PopParticles());
			GamePage.i.PlayEventText(LanguageParser.GetTraduction("CHALLENGE COMPLETE!"), new Color(0f, 0.67f, 1f));
			break;
		}
	}

	public void NextIsNotSwish()
	{
		notSwishes++;
		if(Kernel.i.GetChallenge().CannotWinCondition(swishes, notSwishes))
		{
			// Rolls back the miss in the same way before ending the run.
			notSwishes--;
			Kernel.i.GameOver(Dunky.i.GetGameOverType());
		}
	}

	public int GetHoops()
	{
		return hoops;
	}

	public int GetSwishes()
	{
		return swishes;
	}

	private IEnumerator PopParticles()
	{
		successSound.Play();
		// Each system starts 0.2 s after the previous one, so three systems fire at 0.2, 0.4 and
		// 0.6 s.
		for(int i = 0; i < particles.Length; i++)
		{
			yield return new WaitForSeconds(0.2f);
			particles[i].Play();
		}
	}
}
