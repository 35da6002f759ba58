// Stand-in for the Boo runtime's ICallable.Call on callable (delegate) values: in UnityScript every function
// value answers .Call(args); here any delegate does, through this extension (global namespace: no using needed).
using System.Reflection;
using System.Runtime.ExceptionServices;

public static class BooDelegateCall
{
	public static object Call(this System.Delegate d, object[] args)
	{
		try
		{
			return d.DynamicInvoke(args);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			throw;
		}
	}
}
