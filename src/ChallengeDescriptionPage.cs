using UnityEngine;
using UnityEngine.UI;

public class ChallengeDescriptionPage : Page<ChallengeDescriptionPage>
{
	[SerializeField] private Text numberText;
	[SerializeField] private Text descriptionText;
	[SerializeField] private Text swishText;
	[SerializeField] private Text completeText;

	private Challenge challenge;

	public void ShowChallengeInfo(Challenge challenge)
	{
		this.challenge = challenge;

		numberText.text = challenge.name;
		descriptionText.text = challenge.description;

		if (!challenge.IsSwishChallenge())
			swishText.text = string.Empty;
		else if (challenge.IsEqualSwish())
			swishText.text = string.Format(LanguageParser.GetTraduction("Exactly {0} swishes"), challenge.GetSwishesNeeded());
		else
			swishText.text = string.Format(LanguageParser.GetTraduction("At least {0} swishes"), challenge.GetSwishesNeeded());

		bool complete = ChallengesPage.i.IsMirror() ? challenge.IsMirrorComplete() : challenge.IsComplete();
		completeText.text = complete ? LanguageParser.GetTraduction("Completed") : string.Empty;

		Show();
	}

	public void Play()
	{
		Hide();
		ChallengesPage.i.Hide();
		Kernel.i.NewGame(challenge);
	}
}
