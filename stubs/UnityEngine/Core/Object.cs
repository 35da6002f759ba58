// Stand-in for UnityEngine.Object (and SendMessageOptions): names, instance ids, Unity's null rule, Instantiate (deep copy with remapping), Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceID;
		/// <summary>
		/// Every object here gets the next positive ID in creation order, whether it is a scene
		/// object, an asset or a clone; Unity gives objects created at runtime negative IDs, so the
		/// sign or order of an ID means nothing that both agree on.
		/// </summary>
		int instanceID = ++nextInstanceID;
		string objectName = "";
		internal bool destroyed;

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return objectName; }
		internal virtual void SetName(string value) { objectName = value; }

		public int GetInstanceID() { return instanceID; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return instanceID; }
		/// <summary>
		/// Equals(null) is false here even for a destroyed object, because null is not an Object;
		/// Unity's Equals, like its == operator, counts a destroyed object equal to null.
		/// </summary>
		public override bool Equals(object other) { return other is Object && this == (Object)other; }

		// A destroyed object equals null, like in Unity.
		public static bool operator ==(Object x, Object y)
		{
			bool xNull = (object)x == null || x.destroyed, yNull = (object)y == null || y.destroyed;
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return exists != null; }

		// ---- Instantiate ----

		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source == null && original is Component) source = ((Component)original).gameObject;
			if (source == null)
			{
				// Objects other than GameObjects and components are copied shallowly here, so
				// reference fields such as lists stay shared with the original and changing the
				// copy's list also changes the original's; Unity's copy holds its own serialized
				// data.
				Object copy = (Object)original.MemberwiseClone();
				copy.instanceID = ++nextInstanceID;
				copy.destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject result;
			Engine.Suspend();
			try
			{
				result = CloneTree(source, map);
				foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, pair.Key is MonoBehaviour, 0);
				result.name = source.name + "(Clone)";
				Transform t = result.transform, s = source.transform;
				t.localPosition = place ? position : s.position;
				t.localRotation = place ? rotation : s.rotation;
				t.localScale = s.localScale;
			}
			finally { Engine.Resume(); }
			return original is GameObject ? result : (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			map[source] = copy;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeSelfValue = source.activeSelf;
			Transform s = source.transform, t = copy.transform;
			map[s] = t;
			t.localPosition = s.localPosition;
			t.localRotation = s.localRotation;
			t.localScale = s.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(clone);
				Engine.ComponentAdded(clone);
				map[c] = clone;
			}
			for (int i = 0; i < s.childCount; i++)
			{
				GameObject child = CloneTree(s.GetChild(i).gameObject, map);
				child.transform.SetParentRaw(t);
			}
			return copy;
		}

		// Scripts copy what Unity serializes (public or [SerializeField] fields of serializable types);
		// engine components (not scripts) copy all their state.
		static void CopyFields(object from, object to, Dictionary<object, object> map, bool script, int depth)
		{
			if (from is Behaviour) ((Behaviour)to).enabledValue = ((Behaviour)from).enabledValue;
			for (Type type = from.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Component) && type != typeof(Object) && type != typeof(object); type = type.BaseType)
			{
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (script && !IsSerialized(f)) continue;
					object value;
					if (TryCloneValue(f.GetValue(from), f.FieldType, map, script, depth, out value)) f.SetValue(to, value);
				}
			}
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
			return IsSerializableType(f.FieldType, true);
		}

		static bool IsSerializableType(Type t, bool allowList)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return allowList && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowList && IsSerializableType(t.GetGenericArguments()[0], false);
			if (t.IsValueType) return t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false);
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
		}

		// Returns false when the field is left as the new instance made it.
		static bool TryCloneValue(object v, Type declared, Dictionary<object, object> map, bool script, int depth, out object result)
		{
			result = v;
			if (v == null || v is string || v.GetType().IsValueType || v is Delegate || v is Type || v is MemberInfo) return true;
			object mapped;
			if (v is Object) { if (map.TryGetValue(v, out mapped)) result = mapped; return true; }
			if (depth > 10) return !script;
			if (!script && map.TryGetValue(v, out mapped)) { result = mapped; return true; }
			Type t = v.GetType();
			if (t.IsArray)
			{
				Array src = (Array)v;
				Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
				if (!script) map[v] = dst;
				for (int i = 0; i < src.Length; i++) { object e; if (TryCloneValue(src.GetValue(i), t.GetElementType(), map, script, depth + 1, out e)) dst.SetValue(e, i); }
				result = dst;
				return true;
			}
			if (v is IList && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList dst = (IList)Activator.CreateInstance(t);
				if (!script) map[v] = dst;
				foreach (object item in (IList)v) { object e; TryCloneValue(item, t.GetGenericArguments()[0], map, script, depth + 1, out e); dst.Add(e); }
				result = dst;
				return true;
			}
			if (script && !IsSerializableType(t, true)) return false;
			if (!script && v is IDictionary)
			{
				IDictionary dst = (IDictionary)Activator.CreateInstance(t);
				map[v] = dst;
				foreach (DictionaryEntry e in (IDictionary)v) { object k, val; TryCloneValue(e.Key, null, map, false, depth + 1, out k); TryCloneValue(e.Value, null, map, false, depth + 1, out val); dst[k] = val; }
				result = dst;
				return true;
			}
			object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			if (!script) map[v] = copy;
			CopyFields(v, copy, map, script, depth + 1);
			result = copy;
			return true;
		}

		// ---- Destroy ----

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			Engine.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj)
		{
			if (obj == null) return;
			Engine.DestroyNow(obj);
		}

		/// <summary>
		/// The flag is set on whatever GameObject the target is or belongs to, whether it is a
		/// child or a root; Unity keeps only root objects (or components on them) across scene
		/// loads and logs a warning for others.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.dontDestroyOnLoad = true;
		}

		// ---- Find ----

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static Object[] FindObjectsOfType(Type type) { return Engine.FindObjects(type, false); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
	}

	// Stand-in for UnityEngine.SendMessageOptions.
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
