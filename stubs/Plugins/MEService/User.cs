// Stand-in for the MEService backend SDK (sign-in and save service; not rebuilt): the local user, its save slots and its per-slot properties (kept in memory and in PlayerPrefs by Service).
using System;
using System.Collections.Generic;

namespace MEService
{
	public class User
	{
		public uint id;
		public string username = string.Empty;
		public string tmpName = string.Empty;
		public uint slotId;
		public bool dataSent;
		public SlotList slots = new SlotList();
		public PropertyList properties;

		internal string savedName = string.Empty; // the name the service last accepted
		internal Dictionary<string, double> values = new Dictionary<string, double>(); // slot key -> value

		public User()
		{
			properties = new PropertyList(this);
		}

		// The service's answer about this user: a copy carrying the accepted name.
		internal User Answer()
		{
			User copy = (User)MemberwiseClone();
			copy.username = savedName;
			return copy;
		}

		public class Slot
		{
			public uint id;
			public string name;
		}

		public class SlotList : List<Slot>
		{
			public int count { get { return Count; } }
		}

		// Properties of the user's current slot (a key made by Misc.GetSlotKey names another slot's property).
		public class PropertyList
		{
			private readonly User user;

			internal PropertyList(User user)
			{
				this.user = user;
			}

			private string slotKey(string key)
			{
				return key.IndexOf(Misc.slotSeparator) >= 0 ? key : Misc.GetSlotKey(user.slotId, key);
			}

			public object getValue(string key)
			{
				double value;
				user.values.TryGetValue(slotKey(key), out value);
				return (int)Math.Round(value, MidpointRounding.AwayFromZero);
			}

			public void setValue(string key, object value)
			{
				user.values[slotKey(key)] = Convert.ToDouble(value);
				Service.Store();
			}

			public void addValue(string key, object value)
			{
				double current;
				user.values.TryGetValue(slotKey(key), out current);
				user.values[slotKey(key)] = current + Convert.ToDouble(value);
				Service.Store();
			}

			public void subValue(string key, object value)
			{
				addValue(key, -Convert.ToDouble(value));
			}
		}
	}
}
