/*
 * Moves the game through its states: NewGame leads to Ready, StartGame to Play, GameOver to
 * GameOver, Continue back to Ready and BackToMenu to Menu, and Pause and Resume wrap whichever
 * state is current. Each step updates the shared score, challenge and time scale before it tells
 * the listeners, so they read the new values. A null challenge marks an endless game, and the
 * methods that read the challenge check this first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's state machine: dispatches each game event to every behaviour of the scene that
/// implements its interface, higher priority first. Its Start runs before every other Start.
/// </summary>
[DefaultExecutionOrder(-1000)]
public class Kernel : Singleton<Kernel>
{
	public enum State { Menu, Ready, Play, Pause, GameOver }
	public enum GameOverType { Fail, Success, CanContinue, Midair, Cage }

	public interface INewGame { void OnNewGame(); }
	public interface IStartGame { void OnGameStarted(); }
	public interface IPassHoop { void OnHoopPassed(int swish); }
	public interface IGameOver { void OnGameOver(GameOverType type); }
	public interface IContinue { void OnContinue(); }
	public interface IBackToMenu { void OnBackToMenu(); }
	public interface ILoadProgression { void OnLoadProgression(); }

	[AttributeUsage(AttributeTargets.Class)]
	public class Priority : Attribute
	{
		public readonly int priority;

		public Priority(int priority)
		{
			this.priority = priority;
		}
	}

	private State state = State.Menu;
	private State pausedState;
	private float pausedTimeScale;
	private GameOverType lastGameOver;
	private Challenge challenge;
	private int score;

	private void Start()
	{
		// Skins and challenges load their saved state here, before the other Starts read it.
		Dispatch<ILoadProgression>(l => l.OnLoadProgression());
		AppVersion.UnlockAllSkins();
	}

	/// <summary>
	/// A null challenge starts an endless game.
	/// </summary>
	public void NewGame(Challenge challenge)
	{
		this.challenge = challenge;
		if (challenge != null)
		{
			challenge.Reset();
			challenge.SetTried();
		}

		score = 0;
		// Sampled once per game, after the score has been reset to 0 and the challenge stored,
		// because Parameters reads both.
		Physics2D.gravity = new Vector2(0f, Parameters.SampleParameter("Gravity"));
		state = State.Ready;
		FadingSprite.FadeIn();
		Dispatch<INewGame>(l => l.OnNewGame());
	}

	public void StartGame()
	{
		state = State.Play;
		// An endless game has no challenge to read, so it runs at a time scale of 1.
		Time.timeScale = IsEndless() ? 1f : challenge.timeScale;
		FadingSprite.FadeOut();
		Dispatch<IStartGame>(l => l.OnGameStarted());
	}

	public void PassHoop(int swish)
	{
		score += swish;
		Dispatch<IPassHoop>(l => l.OnHoopPassed(swish));
	}

	/// <summary>
	/// Ends a game in play, or ends for good a game that could have been continued.
	/// </summary>
	public void GameOver(GameOverType type)
	{
		// Example: after a CanContinue game over, a later call of type Fail passes and ends the
		// game for good. A second CanContinue call, or any call made outside Play otherwise,
		// returns without effect.
		bool declined = state == State.GameOver && lastGameOver == GameOverType.CanContinue && type != GameOverType.CanContinue;
		if (state != State.Play && !declined)
			return;

		state = State.GameOver;
		lastGameOver = type;
		Time.timeScale = 1f;

		if (type == GameOverType.Success)
			challenge.Complete();

		Dispatch<IGameOver>(l => l.OnGameOver(type));
	}

	public void Continue()
	{
		if (state != State.GameOver || lastGameOver != GameOverType.CanContinue)
			return;

		state = State.Ready;
		Dispatch<IContinue>(l => l.OnContinue());
	}

	public void BackToMenu()
	{
		state = State.Menu;
		Time.timeScale = 1f;
		Dispatch<IBackToMenu>(l => l.OnBackToMenu());
	}

	public void Pause()
	{
		// Returning here keeps a second Pause from saving Pause as the state that Resume restores.
		if (state == State.Pause)
			return;

		pausedState = state;
		// Saved so that Resume brings back a challenge's own time scale, not 1.
		pausedTimeScale = Time.timeScale;
		state = State.Pause;
		Time.timeScale = 0f;
	}

	public void Resume()
	{
		if (state != State.Pause)
			return;

		state = pausedState;
		Time.timeScale = pausedTimeScale;
	}

	public State GetState()
	{
		return state;
	}

	public bool IsEndless()
	{
		return challenge == null;
	}

	public int GetScore()
	{
		return score;
	}

	public Challenge GetChallenge()
	{
		return challenge;
	}

	private static int GetPriority(object listener)
	{
		Priority priority = (Priority)Attribute.GetCustomAttribute(listener.GetType(), typeof(Priority));
		// Classes without the attribute rank as 0, so Dunky at 500 runs before them.
		return priority == null ? 0 : priority.priority;
	}

	private void Dispatch<I>(Action<I> call) where I : class
	{
		// Listeners are looked up again on each call, so objects created since the last dispatch
		// are included. OrderByDescending is stable, so listeners with equal priority keep the
		// order in which they were found.
		List<I> listeners = FindObjectsOfType<MonoBehaviour>().OfType<I>().OrderByDescending(GetPriority).ToList();
		foreach (I listener in listeners)
			call(listener);
	}
}
