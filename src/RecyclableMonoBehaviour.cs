using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of T: Get reuses a disabled one or instantiates the prefab named as the class.
/// </summary>
public abstract class RecyclableMonoBehaviour<T> : MonoBehaviour where T : RecyclableMonoBehaviour<T>
{
	private static Stack<T> pool = new Stack<T>();
	private bool inUse;

	public static T Get()
	{
		T item = null;
		// Pooled ones destroyed by a scene load are skipped.
		while (item == null && pool.Count > 0)
			item = pool.Pop();

		if (item == null)
			item = Instantiate(Resources.Load<T>(typeof(T).Name));

		item.inUse = true;
		item.OnEnabled();
		return item;
	}

	/// <summary>
	/// Returns it to the pool; a second call before the next Get does nothing.
	/// </summary>
	public void Disable()
	{
		if (!inUse)
			return;

		inUse = false;
		OnDisabled();
		pool.Push((T)this);
	}

	protected abstract void OnEnabled();

	protected abstract void OnDisabled();
}
