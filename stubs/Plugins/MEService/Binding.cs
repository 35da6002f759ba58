// Stand-in for the MEService backend SDK (sign-in and save service; not rebuilt): the SDK's global events.
using System;

namespace MEService
{
	public static class Binding
	{
		public static event Action<WWW.ResponseState, User> OnServiceInited;
		public static event Action<WWW.ResponseState, User> OnRegisterCompleted;
		public static event Action<InternetState> OnInternetStateChanged;

		internal static void RaiseServiceInited(WWW.ResponseState state, User user)
		{
			if (OnServiceInited != null) OnServiceInited(state, user);
		}

		internal static void RaiseRegisterCompleted(WWW.ResponseState state, User user)
		{
			if (OnRegisterCompleted != null) OnRegisterCompleted(state, user);
		}

		internal static void RaiseInternetStateChanged(InternetState state)
		{
			if (OnInternetStateChanged != null) OnInternetStateChanged(state);
		}
	}
}
