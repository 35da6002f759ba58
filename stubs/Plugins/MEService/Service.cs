// Stand-in for the MEService backend SDK (sign-in and save service; not rebuilt): a local service on this machine. The user, its slots and properties live in memory and in PlayerPrefs ("MEService." keys); answers come on the next frame.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace MEService
{
	public class Service
	{
		private const string userKey = "MEService.user";
		private static Service _instance;
		private static User _user;

		public static Service instance
		{
			get
			{
				if (_instance == null) _instance = new Service();
				return _instance;
			}
		}

		public static User user
		{
			get
			{
				if (_user == null) _user = load();
				return _user;
			}
		}

		// Setting: Connected unless the environment variable MESERVICE_INTERNET_STATE names another state; hosts and tests may set it.
		private InternetState state = defaultInternetState();

		public InternetState internetState
		{
			get { return state; }
			set
			{
				if (state == value) return;
				state = value;
				Binding.RaiseInternetStateChanged(value);
			}
		}

		private static InternetState defaultInternetState()
		{
			InternetState s;
			return Enum.TryParse(Environment.GetEnvironmentVariable("MESERVICE_INTERNET_STATE"), out s) ? s : InternetState.Connected;
		}

		public static void Init()
		{
			_user = load();
			User u = _user;
			PluginCallbacks.Later(delegate { Binding.RaiseServiceInited(WWW.ResponseState.Success, u); });
		}

		// First sign-in: the game uploads its local progress per slot (a slot that does not exist yet is created).
		public static void SetInitValue(string key, uint slotId, object value)
		{
			while (user.slots.count <= slotId) addSlot("Auto" + (user.slots.count + 1));
			user.values[Misc.GetSlotKey(slotId, key)] = Convert.ToDouble(value);
			Store();
		}

		public static void SendInit(Action<WWW.ResponseState, User> callback)
		{
			user.dataSent = true;
			save();
			answer(callback, WWW.ResponseState.Success, user);
		}

		// Sends the user's properties; the answer goes to the callback, or to Binding.OnRegisterCompleted when there is none.
		public static void RegisterUser()
		{
			save();
			User u = user;
			PluginCallbacks.Later(delegate { Binding.RaiseRegisterCompleted(WWW.ResponseState.Success, u); });
		}

		public static void RegisterUser(Action<WWW.ResponseState, User> callback)
		{
			save();
			answer(callback, WWW.ResponseState.Success, user);
		}

		// A callback taking no arguments (a void() method group).
		public static void RegisterUser(Delegate callback)
		{
			save();
			User u = user;
			PluginCallbacks.Later(delegate
			{
				Action plain = callback as Action;
				if (plain != null) plain();
				else callback.DynamicInvoke(WWW.ResponseState.Success, u);
			});
		}

		// Without a connection the service makes no slot and answers an error.
		public static void CreateSlot(string name, Action<WWW.ResponseState, User.Slot> callback)
		{
			if (instance.internetState == InternetState.NotReachable)
			{
				PluginCallbacks.Later(delegate { callback(WWW.ResponseState.Error, null); });
				return;
			}
			User.Slot slot = addSlot(name);
			save();
			PluginCallbacks.Later(delegate { callback(WWW.ResponseState.Success, slot); });
		}

		public static void SaveUserData(Action<WWW.ResponseState, User> callback)
		{
			save();
			answer(callback, WWW.ResponseState.Success, user);
		}

		// Rename: the service names a user who has no name. SaveUserName: a blank name is refused (the answer keeps the old name).
		public static void SaveUserData(Action<WWW.ResponseState, User> callback, WWW.Method method)
		{
			if (method == WWW.Method.Rename) user.savedName = "Player" + user.id;
			if (method == WWW.Method.SaveUserName && !string.IsNullOrWhiteSpace(user.username)) user.savedName = user.username;
			save();
			answer(callback, WWW.ResponseState.Success, user.Answer());
		}

		// Receipt check: only a purchase the billing stand-in itself delivered passes.
		public static void CheckStoreTransaction(string orderId, string productId, int quantity, string originalJson, string signature, Action<WWW.ResponseState> callback)
		{
			WWW.ResponseState result = GoogleIAB.delivered(orderId, productId, originalJson, signature) ? WWW.ResponseState.SUCCESS : WWW.ResponseState.Error;
			PluginCallbacks.Later(delegate { callback(result); });
		}

		public void getBot(Action<WWW.ResponseState, Bot> callback, int playerLevel)
		{
			Bot bot = Bot.pick(playerLevel);
			PluginCallbacks.Later(delegate
			{
				InstanceExtension.bot = bot;
				callback(WWW.ResponseState.Success, bot);
			});
		}

		// Players online in a match group: the service's bots of the group's level range (Bot.inGroup); no answer
		// but the failure without a connection.
		public void findActivityForGroup(uint groupKey, Action<int> finished, Action<string> failed)
		{
			if (internetState == InternetState.NotReachable)
			{
				PluginCallbacks.Later(delegate { failed("Not reachable"); });
				return;
			}
			int activity = Bot.inGroup(groupKey);
			PluginCallbacks.Later(delegate { finished(activity); });
		}

		private static void answer(Action<WWW.ResponseState, User> callback, WWW.ResponseState result, User u)
		{
			PluginCallbacks.Later(delegate { callback(result, u); });
		}

		private static User.Slot addSlot(string name)
		{
			User.Slot slot = new User.Slot();
			slot.id = (uint)user.slots.count;
			slot.name = name;
			user.slots.Add(slot);
			Store();
			return slot;
		}

		// ---- local storage ----

		private class Stored
		{
			public uint id;
			public string name;
			public bool dataSent;
			public List<string> slots;
			public Dictionary<string, double> values;
		}

		private static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };

		private static User load()
		{
			User u = new User();
			string text = PlayerPrefs.GetString(userKey, string.Empty);
			if (string.IsNullOrEmpty(text))
			{
				u.id = (uint)UnityEngine.Random.Range(1000, int.MaxValue);
				User.Slot first = new User.Slot();
				first.name = "Auto1";
				u.slots.Add(first);
				write(u);
				return u;
			}
			Stored s = JsonSerializer.Deserialize<Stored>(text, json);
			u.id = s.id;
			u.username = u.savedName = s.name ?? string.Empty;
			u.dataSent = s.dataSent;
			if (s.slots != null)
			{
				foreach (string name in s.slots)
				{
					User.Slot slot = new User.Slot();
					slot.id = (uint)u.slots.count;
					slot.name = name;
					u.slots.Add(slot);
				}
			}
			if (s.values != null) u.values = s.values;
			return u;
		}

		private static void write(User u)
		{
			Stored s = new Stored();
			s.id = u.id;
			s.name = u.savedName;
			s.dataSent = u.dataSent;
			s.slots = new List<string>();
			foreach (User.Slot slot in u.slots) s.slots.Add(slot.name);
			s.values = u.values;
			PlayerPrefs.SetString(userKey, JsonSerializer.Serialize(s, json));
		}

		internal static void Store()
		{
			write(user);
		}

		private static void save()
		{
			Store();
			PlayerPrefs.Save();
		}
	}
}
