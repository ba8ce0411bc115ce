using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A test fails when a script threw, as the engine logs it and goes on.
/// </summary>
public abstract class GameTest : IDisposable
{
	public void Dispose()
	{
		Assert.Empty(Host.exceptions);
	}
}

/// <summary>
/// Starts the game as the start does, from the state of a new process, and drives it.
/// </summary>
public static class Game
{
	/// <summary>
	/// Resets every static field of the game, the stand-ins and the scene code, then lets the test
	/// set PlayerPrefs before the first scene is built.
	/// </summary>
	public static void Start(Action prefs = null, params string[] args)
	{
		foreach (Assembly assembly in new[] { typeof(Kernel).Assembly, typeof(Host).Assembly, typeof(Scenes).Assembly })
			ResetStatics(assembly);
		UnityEngine.Random.InitState(1);
		if (prefs != null)
			prefs();
		Scenes.Start(args);
		// A moment after the start: the first ads have loaded.
		Host.Run(0.1f);
	}

	private static void ResetStatics(Assembly assembly)
	{
		Type[] types = assembly.GetTypes().Where(t => !t.ContainsGenericParameters).ToArray();
		Type[] closed = types.SelectMany(t => Bases(t)).Where(t => t.IsGenericType && !t.ContainsGenericParameters).Distinct().ToArray();
		Type[] all = types.Concat(closed).ToArray();
		foreach (Type type in all)
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!field.IsLiteral && !field.IsInitOnly)
					field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
		// Reflection's own Invoke of a type initializer does nothing once it has run; a call does.
		foreach (Type type in all.Where(t => t.TypeInitializer != null))
		{
			DynamicMethod init = new DynamicMethod("init", null, Type.EmptyTypes, type.Module, true);
			ILGenerator il = init.GetILGenerator();
			il.Emit(OpCodes.Call, type.TypeInitializer);
			il.Emit(OpCodes.Ret);
			init.Invoke(null, null);
		}
	}

	private static System.Collections.Generic.IEnumerable<Type> Bases(Type type)
	{
		for (Type t = type.BaseType; t != null; t = t.BaseType)
			yield return t;
	}

	/// <summary>Runs frames until the condition holds or the time runs out.</summary>
	public static bool RunUntil(Func<bool> condition, float seconds = 30f)
	{
		for (float t = 0f; t < seconds; t += 1f / 60f)
		{
			if (condition())
				return true;
			Host.Frame();
		}
		return condition();
	}

	/// <summary>
	/// Taps the ball through the current hoop: it keeps above the ring, then drops in. Stops when the
	/// condition holds or the game leaves play.
	/// </summary>
	public static bool Play(Func<bool> until, float seconds = 60f)
	{
		return RunUntil(() =>
		{
			if (until() || Kernel.i.GetState() == Kernel.State.GameOver)
				return true;
			Vector3 ball = Dunky.i.transform.position;
			IHoop hoop = HoopSpawner.i.GetCurrentHoop();
			float target = 0f;
			if (hoop != null)
			{
				Vector3 ring = ((Component)hoop).transform.GetChild(0).position;
				target = ball.x > ring.x - 1.2f ? ring.y - 3f : ring.y + 1.2f;
			}
			if (Kernel.i.GetState() == Kernel.State.Ready || (ball.y < target && Dunky.i.GetComponent<Rigidbody2D>().velocity.y <= 0f))
				Host.Tap();
			return false;
		}, seconds);
	}

	/// <summary>Stops tapping until the ball crashes.</summary>
	public static void Crash()
	{
		if (Kernel.i.GetState() == Kernel.State.Ready)
			Host.Tap();
		Assert.True(RunUntil(() => Kernel.i.GetState() == Kernel.State.GameOver));
	}

	/// <summary>From the menu: an endless game of at least that many hoops, ended for good.</summary>
	public static void PlayEndless(int hoops)
	{
		Assert.True(Host.Click("Play"));
		Host.Frame();
		Assert.True(Play(() => Stats.i.GetLastHoopsPassed() >= hoops));
		Crash();
		Assert.True(Host.Click("No Thanks"));
		Host.Frame();
	}
}
