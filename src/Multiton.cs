using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registry of the T instances by Name; Get throws when no such one is registered.
/// </summary>
public class Multiton<T> : MonoBehaviour where T : Multiton<T>
{
	private static Dictionary<string, T> instances = new Dictionary<string, T>();

	public virtual string Name { get { return name; } }

	public void Register()
	{
		instances[Name] = (T)this;
	}

	public static T Get(string name)
	{
		return instances[name];
	}

	public static IEnumerable<T> Enumerate()
	{
		return instances.Values;
	}
}
