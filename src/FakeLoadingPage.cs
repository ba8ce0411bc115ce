/// <summary>
/// Covers the screen while a rewarded video plays.
/// </summary>
public class FakeLoadingPage : Page<FakeLoadingPage>
{
}
