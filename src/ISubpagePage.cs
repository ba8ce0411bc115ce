/// <summary>
/// A page that switches to a subpage chosen by name, as SkinsPage does with its tabs.
/// </summary>
public interface ISubpagePage
{
	void ShowSubpage(string subpageName);
}
