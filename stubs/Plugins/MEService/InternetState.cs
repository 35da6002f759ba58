// Stand-in for the MEService backend SDK (sign-in and save service; not rebuilt): the reachability states the game compares Service.instance.internetState with.
namespace MEService
{
	public enum InternetState
	{
		NotReachable,
		Connected,
		Good,
		WITH_INTERNET_INITIALIZED
	}
}
