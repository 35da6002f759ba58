// Stand-in for Prime31's P31RestKit.Lib namespace: the game only imports it (`using P31RestKit.Lib;`), no type is used.
namespace P31RestKit.Lib
{
	internal static class Placeholder
	{
	}
}
