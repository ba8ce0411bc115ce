// Stand-in for the I2 Localization package: three first-commit files name its namespace and call none of it.
namespace I2.Loc
{
	public static class LocalizationManager { }
}
