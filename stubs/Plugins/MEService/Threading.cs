// Stand-in for the MEService backend SDK (not rebuilt): Threading.AddTask runs the task at once and hands its result to the callback on the next engine frame, where the SDK's main-thread queue delivered it.
using System;

namespace MEService
{
	public static class Threading
	{
		public static void AddTask<T>(Func<T> task, Action<T> completed)
		{
			T result = task();
			PluginCallbacks.Later(delegate { completed(result); });
		}
	}
}
