/*
 * On Awake, replaces the authored text with its translation from LanguageParser, uppercasing the
 * result when caps is set.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextTraduction : MonoBehaviour
{
	private Text text;
	[SerializeField] private bool caps;

	private void Awake ()
	{
		text = GetComponent<Text>();
		text.text = LanguageParser.GetTraduction(text.text);

		if (caps)
			text.text = text.text.ToUpper();
	}
}
