// Stand-in for UnityEngine.GameObject: a named, tagged, layered holder of components in the transform hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool activeNotified;      // Awake/OnEnable have been sent for the current activation
		internal bool dontDestroyOnLoad;
		internal readonly bool isAsset;    // a prefab template (Resources.Load), never part of the scene
		string tagValue = "Untagged";
		Transform transformValue;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}
		public GameObject(string name)
		{
			this.name = name;
			isAsset = Engine.buildingAsset > 0;
			transformValue = new Transform();
			Attach(transformValue);
			Engine.Register(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return transformValue; } }

		public string tag { get { return tagValue; } set { tagValue = value ?? "Untagged"; } }
		/// <summary>
		/// Any string is compared as it stands. Unity reports an error when the tag is not defined
		/// in its tag settings.
		/// </summary>
		public bool CompareTag(string tag) { return tagValue == tag; }
		/// <summary>
		/// Any value is kept here. Unity rejects layers outside 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transformValue; t != null; t = t.parent)
					if (!t.gameObject.activeSelfValue) return false;
				return true;
			}
		}
		public void SetActive(bool value)
		{
			activeSelfValue = value;
			Engine.RefreshActive(this);
		}

		// ---- components ----

		internal void Attach(Component c)
		{
			c.gameObjectValue = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type type = Engine.FindType(className);
			if (type != null) return AddComponent(type);
			Debug.LogError("AddComponent: class '" + className + "' not found");
			return null;
		}
		/// <summary>
		/// Only RequireComponent is honoured. DisallowMultipleComponent is not checked, so a second
		/// such component is added here, whereas Unity refuses it.
		/// </summary>
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type required in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (required != null && GetComponent(required) == null) AddComponent(required);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			Type t = Engine.FindType(type);
			return t != null ? GetComponent(t) : null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) list.Add(c);
			return TypedArray(list, type);
		}
		public T[] GetComponents<T>() { return (T[])(object)GetComponents(typeof(T)); }

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Collect(transformValue, type, includeInactive, list, true);
			return list.Count > 0 ? list[0] : null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Collect(transformValue, type, includeInactive, list, false);
			return TypedArray(list, type);
		}
		public T[] GetComponentsInChildren<T>() { return (T[])(object)GetComponentsInChildren(typeof(T)); }

		static bool Collect(Transform t, Type type, bool includeInactive, List<Component> list, bool first)
		{
			GameObject go = t.gameObject;
			if (!includeInactive && !go.activeInHierarchy) return false;
			foreach (Component c in go.components)
				if (type.IsInstanceOfType(c)) { list.Add(c); if (first) return true; }
			for (int i = 0; i < t.childCount; i++)
				if (Collect(t.GetChild(i), type, includeInactive, list, first)) return true;
			return false;
		}

		// Unity returns arrays of the asked type, so `as T[]` works on them.
		internal static Component[] TypedArray(List<Component> list, Type type)
		{
			Component[] array = typeof(Component).IsAssignableFrom(type) ? (Component[])Array.CreateInstance(type, list.Count) : new Component[list.Count];
			list.CopyTo(array);
			return array;
		}

		// ---- messages ----

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, false, null, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, true, value, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, false, null, options, 0); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(this, methodName, true, value, options, 0); }
		public void BroadcastMessage(string methodName) { Engine.SendMessage(this, methodName, false, null, SendMessageOptions.RequireReceiver, 1); }
		public void BroadcastMessage(string methodName, object parameter) { Engine.SendMessage(this, methodName, true, parameter, SendMessageOptions.RequireReceiver, 1); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, false, null, options, 1); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Engine.SendMessage(this, methodName, true, parameter, options, 1); }
		public void SendMessageUpwards(string methodName) { Engine.SendMessage(this, methodName, false, null, SendMessageOptions.RequireReceiver, -1); }
		public void SendMessageUpwards(string methodName, object value) { Engine.SendMessage(this, methodName, true, value, SendMessageOptions.RequireReceiver, -1); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, false, null, options, -1); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(this, methodName, true, value, options, -1); }

		// ---- Unity 4 shortcuts ----

		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		// ---- finding scene objects ----

		// "name", "a/b" (an object b under a parent a) or "/root/child".
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transformValue;
				int i = parts.Length - 2;
				for (; i >= 0; i--)
				{
					t = t.parent;
					if (t == null || t.name != parts[i]) break;
				}
				if (i < 0 && (!rooted || t.parent == null)) return go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		/// <summary>
		/// Any tag string is accepted. A tag with no active match gives an empty array, so
		/// FindGameObjectWithTag gives null. Unity throws when the tag is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects())
				if (go.tagValue == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}
	}
}
