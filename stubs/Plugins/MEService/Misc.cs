// Stand-in for the MEService backend SDK (sign-in and save service; not rebuilt): Misc.GetSlotKey, the name of a property inside one save slot.
namespace MEService
{
	public static class Misc
	{
		internal const char slotSeparator = '#';

		public static string GetSlotKey(uint slotId, string key)
		{
			return slotId.ToString() + slotSeparator + key;
		}
	}
}
