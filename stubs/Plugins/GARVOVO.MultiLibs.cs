// Stand-in for the GARVOVO.MultiLibs library's namespace: the game only imports it (`using GARVOVO.MultiLibs;`), no type is used.
namespace GARVOVO.MultiLibs
{
	internal static class Placeholder
	{
	}
}
