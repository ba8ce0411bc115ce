/*
 * Shows a value out of a maximum as a colored fill and an "x / max" label. SetValue clamps the
 * value, picks a color from the three-stop gradient in SampleColor, then either sets the Image
 * fill amount or, for the older layout, resizes and shifts the fill's RectTransform. Awake must
 * cache both transforms before the older layout runs.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class ProgressionBar : MonoBehaviour
{
	private RectTransform rectTransform;
	[SerializeField] private Image fill;
	private RectTransform fillTransform;
	[SerializeField] private Text amount;
	public bool isNewDesign;

	public void SetValue(int value, int max)
	{
		if (value <= 0)
		{
			fill.enabled = false;
			amount.text = string.Format("0 / {0}", max);
			return;
		}
		else if (value > max)
		{
			value = max;
		}

		// 1f forces float division; for example, 3 of 4 gives 0.75.
		float rate = 1f * value / max;

		fill.color = SampleColor(rate);
		fill.enabled = true;

		if (isNewDesign)
		{
			fill.fillAmount = rate;
		}
		else
		{
			Vector2 size = fillTransform.sizeDelta;
			Vector3 position = fillTransform.anchoredPosition;
			// In the older layout, a 300x20 bar gives half = (300-20)/2 = 140. At rate 0.5, x =
			// -140 + 70 = -70 and width = 20 + 280*0.5 = 160, so the fill is never narrower than
			// the bar's height.
			position.x = (rectTransform.sizeDelta.x - rectTransform.sizeDelta.y) * .5f;
			position.x = -position.x + rate * position.x;
			fillTransform.anchoredPosition = position;
			size.x = rectTransform.sizeDelta.y + (rectTransform.sizeDelta.x - rectTransform.sizeDelta.y) * rate;
			fillTransform.sizeDelta = size;
		}

		amount.text = string.Format("{0} / {1}", value, max);
	}

	public static Color SampleColor(float rate)
	{
		// A rate of 0.25 blends the first two stops halfway, and 0.75 blends the last two halfway;
		// 1 returns cyan rather than the last stop.
		if (rate < .5f)
			return Color.Lerp(colorGradient[0], colorGradient[1], rate * 2f);
		else if (rate < 1f)
			return Color.Lerp(colorGradient[1], colorGradient[2], (rate - .5f) * 2f);
		else
			return Color.cyan;
	}

	private static readonly Color[] colorGradient = new Color[]
	{
		new Color(231f / 255f, 156f / 255f, 33f / 255f),
		new Color(227f / 255f, 233f / 255f, 78f / 255f),
		new Color(119f / 255f, 233f / 255f, 79f / 255f)
	};

	private void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
		fillTransform = fill.GetComponent<RectTransform>();
	}
}
