// Stand-in for the SimpleJSON library's namespace: the game only imports it (`using SimpleJSON;`), no type is used.
namespace SimpleJSON
{
	internal static class Placeholder
	{
	}
}
