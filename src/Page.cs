using UnityEngine;

/// <summary>
/// A page shown and hidden through its CanvasGroup; showing it refreshes every Element under it.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class Page<T> : Singleton<T> where T : Page<T>
{
	public abstract class Element : MonoBehaviour
	{
		public abstract void OnPageShown();
	}

	public virtual void Show()
	{
		SetVisible(true);

		foreach (Element element in GetComponentsInChildren<Element>(true))
			element.OnPageShown();
	}

	public virtual void Hide()
	{
		SetVisible(false);
	}

	public bool IsVisible()
	{
		return GetComponent<CanvasGroup>().alpha > 0f;
	}

	private void SetVisible(bool visible)
	{
		CanvasGroup group = GetComponent<CanvasGroup>();
		group.alpha = visible ? 1f : 0f;
		group.interactable = visible;
		group.blocksRaycasts = visible;
	}
}
