// Stand-in for Boo.Lang.ICallable (Boo runtime): the interface of every UnityScript/Boo callable value.
namespace Boo.Lang
{
	public interface ICallable
	{
		object Call(object[] args);
	}
}
