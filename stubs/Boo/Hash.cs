// Stand-in for Boo.Lang.Hash (Boo runtime): UnityScript's Hash literal type, a Hashtable.
namespace Boo.Lang
{
	public class Hash : System.Collections.Hashtable
	{
	}
}
