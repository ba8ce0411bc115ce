/// <summary>
/// The challenges list, with its Normal and Mirror tabs.
/// </summary>
public class ChallengesPage : Page<ChallengesPage>, ISubpagePage
{
	private bool mirror;

	public bool IsMirror()
	{
		return mirror;
	}

	public void ShowSubpage(string subpageName)
	{
		mirror = subpageName == "Mirror";

		foreach (Challenge challenge in Challenge.Enumerate())
			challenge.ToggleMirror(mirror);
	}

	public void Back()
	{
		Hide();
		MainMenuPage.i.Show();
	}
}
