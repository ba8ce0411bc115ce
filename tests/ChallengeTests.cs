/*
 * Tests challenge mode from end to end. Each test stores PlayerPrefs in the callback it passes to
 * Game.Start, moves through the menus with Host.Click and Host.Frame, and plays with Game.Play or
 * ends a run with Game.Crash. Results are read back from PlayerPrefs, from the text that Host.Show
 * returns, from component state and from the Challenge, Kernel and Dunky singletons. A challenge's
 * stored value works as a set of flags: it is 1 after a normal completion, it counts in the Mirror
 * tab when it is 2, and it is 3 after both. Several tests call Kernel.i.NewGame directly to check
 * what loading a challenge sets on the camera, the physics and the parameters.
 */
using System.Globalization;
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChallengeTests : GameTest
{
	/// <summary>
	/// Challenges are looked up by the name "Challenge " plus their number, which is the same key
	/// the tests use in PlayerPrefs.
	/// </summary>
	private static Challenge Get(int number)
	{
		return Challenge.Get("Challenge " + number);
	}

	/// <summary>
	/// With no child name this returns the Image on the named object. Otherwise it returns the
	/// first Image below that object with the child name, and First throws when none matches, which
	/// fails the test.
	/// </summary>
	private static Image Find(string name, string child = null)
	{
		GameObject o = GameObject.Find(name);
		return child == null ? o.GetComponent<Image>() : o.transform.GetComponentsInChildren<Image>().First(i => i.name == child);
	}

	/// <summary>
	/// Opens the challenge from the list and presses Play, then plays with a stop condition that is
	/// never met. Play therefore goes on until the run itself ends, as the GameOver check after the
	/// first call shows.
	/// </summary>
	private static void PlayToTheEnd(string challenge)
	{
		Assert.True(Host.Click(challenge));
		Host.Frame();
		Assert.True(Host.Click("Play"));
		Host.Frame();
		Assert.True(Game.Play(() => false));
	}

	/// <summary>
	/// Challenge 1, stored as 1, and challenge 2, stored as 2, swap colours when the Mirror tab
	/// opens, so each value marks completion for one tab. Challenge 4 has no stored value and shows
	/// a new pin until the list is opened; opening the list stores -1 for it and clears the pin on
	/// the menu button.
	/// </summary>
	[Fact]
	public void ListShowsCompletionNewPinsAndTheMenuButtonsProgress()
	{
		Game.Start(() =>
		{
			PlayerPrefs.SetInt("Challenge 1", 1);
			PlayerPrefs.SetInt("Challenge 2", 2);
			PlayerPrefs.SetInt("Challenge 3", 0);
			PlayerPrefs.SetInt("Games Played", 3);
		});

		Assert.Equal(0.4667f, Find("1").color.r, 3);
		Assert.Equal(0.9569f, Find("2").color.r, 3);
		Assert.False(Find("3", "NewPin").enabled);
		Assert.True(Find("4", "NewPin").enabled);
		Assert.Equal(2f / 102f, Find("Challenges", "Progression").fillAmount, 4);
		Assert.Contains("[Challenges] <pin> \"48\"", Host.Show());

		Assert.True(Host.Click("Challenges"));
		Host.Frame();
		Assert.False(Find("Challenges", "Pin").enabled);
		Assert.Equal(-1, PlayerPrefs.GetInt("Challenge 4"));

		Assert.True(Host.Click("Mirror"));
		Assert.Equal(0.9569f, Find("1").color.r, 3);
		Assert.Equal(0.4667f, Find("2").color.r, 3);
	}

	/// <summary>
	/// Challenges 2 to 15 are already done in the normal tab. Finishing 1 stores 1, and finishing
	/// it again from the Mirror tab raises the value to 3, at which point both IsComplete and
	/// IsMirrorComplete hold.
	/// </summary>
	[Fact]
	public void ChallengePlayedToItsFinishLineIsCompletedPerMode()
	{
		Game.Start(() =>
		{
			for (int n = 2; n <= 15; n++)
				PlayerPrefs.SetInt("Challenge " + n, 1);
		});
		Host.Click("Challenges");
		PlayToTheEnd("1");
		Assert.Equal(Kernel.State.GameOver, Kernel.i.GetState());
		Assert.Equal(1, PlayerPrefs.GetInt("Challenge 1"));
		// The fifteenth completed challenge unlocks blue.
		Assert.Equal(Skin.State.New, Skin.Get("blue").GetState());
		Assert.Contains("Progression Complete Challenge 1", GameAnalytics.events);
		Assert.Contains("\"CHALLENGE COMPLETE!\"", Host.Show());

		Host.Click("Menu");
		Host.Frame();
		Host.Click("Challenges");
		Host.Click("Mirror");
		Host.Frame();
		// In the Mirror tab, challenge 1 has no mirror completion yet, so its page must not say
		// Completed.
		Assert.True(Host.Click("1"));
		Host.Frame();
		Assert.DoesNotContain("Completed", Host.Show());
		Host.Click("Play");
		Host.Frame();
		Assert.Contains(" mirrored ", Host.Show());
		Assert.True(Game.Play(() => false));
		Assert.Equal(3, PlayerPrefs.GetInt("Challenge 1"));
		Assert.True(Get(1).IsComplete() && Get(1).IsMirrorComplete());
	}

	/// <summary>
	/// The run ends in midair with two swishes but is not counted, so the stored value stays 0.
	/// </summary>
	[Fact]
	public void ChallengeIsLostByItsSwishRule()
	{
		Game.Start();
		Host.Click("Challenges");
		Host.Click("12");
		Host.Frame();
		Assert.Contains("\"Exactly 2 swishes\"", Host.Show());
		Host.Click("Play");
		Host.Frame();
		Assert.True(Game.Play(() => false));

		Assert.Equal(Kernel.GameOverType.Midair, Dunky.i.GetGameOverType());
		Assert.Equal(2, FinishLine.i.GetSwishes());
		Assert.False(Get(12).IsComplete());
		Assert.Equal(0, PlayerPrefs.GetInt("Challenge 12"));
	}

	/// <summary>
	/// Challenge 2 has no continue, so a crash ends it as Fail. Challenge 15, whose hasContinue the
	/// parser test checks as true, offers a continue after the same crash.
	/// </summary>
	[Fact]
	public void CrashInAChallengeWithoutContinueEndsIt()
	{
		Game.Start();
		Kernel.i.NewGame(Get(2));
		Game.Crash();

		Assert.Equal(Kernel.GameOverType.Fail, Dunky.i.GetGameOverType());
		Kernel.i.NewGame(Get(15));
		Game.Crash();
		Assert.Equal(Kernel.GameOverType.CanContinue, Dunky.i.GetGameOverType());
	}

	[Fact]
	public void ParserReadsSwishConditionsContinueAndTriggers()
	{
		// On a device whose numbers use a decimal comma.
		CultureInfo culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		culture.NumberFormat.NumberDecimalSeparator = ",";
		culture.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = culture;
		// Challenges are read during Game.Start, so the comma culture is set only around that
		// call. The 5.5 trigger value checked below shows that numbers parse the same under it.
		// The finally block restores the invariant culture so later tests are not affected.
		try
		{
			Game.Start();
		}
		finally
		{
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		}

		Assert.True(Get(12).IsEqualSwish());
		Assert.Equal(2, Get(12).GetSwishesNeeded());
		Assert.False(Get(7).IsEqualSwish());
		Assert.Equal(1, Get(7).GetSwishesNeeded());
		Assert.False(Get(1).IsSwishChallenge());
		Assert.True(Get(15).hasContinue);
		Assert.False(Get(1).hasContinue);
		Assert.Equal("lateral", Get(5).hoops.First().type);
		// Single throws unless the second hoop of challenge 24 has exactly one trigger. The cast
		// turns the ChallengeVolatileProperty into its float value.
		ChallengeVolatileProperty trigger = Get(24).hoops.ElementAt(1).GetTriggers().Single();
		Assert.Equal("scrollSpeed", trigger.name);
		Assert.Equal(5.5f, (float)trigger);
	}

	[Fact]
	public void CannotWinConditionForEqualAndGreater()
	{
		Game.Start();

		// Four hoops, exactly two swishes.
		Assert.False(Get(12).CannotWinCondition(2, 2));
		Assert.True(Get(12).CannotWinCondition(3, 0));
		Assert.True(Get(12).CannotWinCondition(2, 3));
		// Four hoops, at least one swish.
		Assert.False(Get(7).CannotWinCondition(0, 3));
		Assert.True(Get(7).CannotWinCondition(0, 4));
	}

	/// <summary>
	/// The time-scale trigger waits for Kernel.i.StartGame. Before that call, gravity, flap force
	/// and scroll speed change at once while Time.timeScale stays 1; after it, the same hoop sets
	/// 0.5.
	/// </summary>
	[Fact]
	public void HoopTriggersChangeTheChallengesValues()
	{
		Game.Start();
		Challenge challenge = Get(27);
		AbstractHoop hoop = new AbstractHoop();
		hoop.AddTrigger(new ChallengeVolatileProperty("gravity", -50f));
		hoop.AddTrigger(new ChallengeVolatileProperty("flapForce", 14f));
		hoop.AddTrigger(new ChallengeVolatileProperty("scrollSpeed", 5f));
		hoop.AddTrigger(new ChallengeVolatileProperty("timeScale", 0.5f));

		Kernel.i.NewGame(challenge);
		challenge.TriggerAbstractHoop(hoop);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(-50f, Physics2D.gravity.y);
		Assert.Equal(14f, Parameters.SampleParameter("Flap Force"));
		Assert.Equal(5f, Parameters.SampleParameter("Scroll Speed"));

		Kernel.i.StartGame();
		challenge.TriggerAbstractHoop(hoop);
		Assert.Equal(0.5f, Time.timeScale);

		// A new game puts the challenge's own values back.
		Kernel.i.NewGame(challenge);
		Assert.Equal(12f, Parameters.SampleParameter("Flap Force"));
	}

	[Fact]
	public void CameraModesFollowTheChallengeAndTheTab()
	{
		Game.Start();
		Camera camera = Camera.FindObjectOfType<Camera>();

		Kernel.i.NewGame(Get(9));
		// A negative m00 mirrors the view left to right, and a negative m11 turns it upside down.
		// Challenge 9 is mirrored on its own but comes out unmirrored from the Mirror tab, so the
		// tab's flip combines with the challenge's own.
		Assert.True(camera.projectionMatrix.m00 < 0f && camera.projectionMatrix.m11 > 0f);
		Kernel.i.NewGame(Get(23));
		Assert.True(camera.projectionMatrix.m00 < 0f && camera.projectionMatrix.m11 < 0f);

		ChallengesPage.i.ShowSubpage("Mirror");
		Kernel.i.NewGame(Get(9));
		Assert.True(camera.projectionMatrix.m00 > 0f && camera.projectionMatrix.m11 > 0f);
		Kernel.i.NewGame(Get(22));
		Assert.True(camera.projectionMatrix.m00 < 0f && camera.projectionMatrix.m11 < 0f);

		Kernel.i.NewGame(Get(14));
		Assert.Equal(-9f, camera.transform.GetChild(0).position.y, 3);
		Kernel.i.NewGame(Get(11));
		Assert.True(camera.GetComponent<Pixelization>().enabled);
		Kernel.i.NewGame(Get(16));
		Assert.False(Dunky.i.GetComponent<SpriteRenderer>().enabled);

		// A null challenge starts a plain game, which undoes the flip, the pixelization and the
		// hidden ball sprite left by the earlier challenges.
		Kernel.i.NewGame(null);
		Assert.True(camera.projectionMatrix.m00 > 0f && camera.projectionMatrix.m11 > 0f);
		Assert.False(camera.GetComponent<Pixelization>().enabled);
		Assert.True(Dunky.i.GetComponent<SpriteRenderer>().enabled);
	}

	/// <summary>
	/// Challenge 38 pulls the ball toward the middle. A tap near the start gives upward speed, a
	/// tap at y 3 gives downward speed, and at y -3 the gravity scale becomes -1.
	/// </summary>
	[Fact]
	public void CentredGravityAndFlapPullTowardTheMiddle()
	{
		Game.Start();
		Kernel.i.NewGame(Get(38));
		Host.Tap();
		Host.Frame();
		Assert.True(Dunky.i.GetComponent<Rigidbody2D>().velocity.y > 0f);

		Dunky.i.transform.position = new Vector3(Dunky.i.GetPosition(), 3f, 0f);
		Host.Tap();
		Host.Frame();
		Assert.True(Dunky.i.GetComponent<Rigidbody2D>().velocity.y < 0f);
		Dunky.i.transform.position = new Vector3(Dunky.i.GetPosition(), -3f, 0f);
		Host.Frame();
		Assert.Equal(-1f, Dunky.i.GetComponent<Rigidbody2D>().gravityScale);
	}
}
