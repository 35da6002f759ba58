// Stand-in for the MEService backend SDK (sign-in and save service; not rebuilt): MEService.WWW, used by the game only as the holder of the answer states and the save methods.
namespace MEService
{
	public static class WWW
	{
		public enum ResponseState
		{
			Success,
			SUCCESS,
			DONE,
			SKIP,
			FromCache,
			PropertyError,
			Error
		}

		public enum Method
		{
			Rename,
			SaveUserName
		}
	}
}
