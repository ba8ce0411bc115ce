/// <summary>
/// The coin packs and the coins for a video; its buttons call Store and CollectableCenter.
/// </summary>
public class ShopPage : Page<ShopPage>
{
}
