// Stand-in for Unity's player loop (the host's API, no Unity class): scenes and prefabs registered as code, frames stepped; messages, coroutines, invokes, triggers, agents and destroys run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// ---- host API ----

		public static float frameTime = 1f / 30f;
		public static readonly List<string> loadedScenes = new List<string>();
		// every exception a script threw inside the loop (Unity logs them and goes on; so does this)
		public static readonly List<Exception> exceptions = new List<Exception>();
		// set by Application.Quit; Run stops stepping
		public static bool quitRequested { get; internal set; }

		public static void RegisterScene(string name, Action build)
		{
			if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
			scenes[name] = build;
		}

		public static void RegisterPrefab(string resourcesPath, Func<GameObject> build)
		{
			prefabs[resourcesPath] = build;
			Resources.cache.Remove(resourcesPath);
		}

		public static void LoadScene(string name) { Load(name, false); }

		public static void Run(int frames)
		{
			for (int i = 0; i < frames && !quitRequested; i++) Step();
		}

		public static void RunSeconds(float seconds) { Run((int)Math.Ceiling(seconds / frameTime - 0.0001f)); }

		// sends OnApplicationPause(paused) to the scripts, as when the app goes to or comes from the background
		public static void ApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }

		public static void Reset()
		{
			// scripts may make objects while they go (OnDisable / OnDestroy): those go too
			for (List<GameObject> roots; (roots = SceneObjects().FindAll(go => go.transform.parent == null)).Count > 0; )
				foreach (GameObject go in roots)
					if (!go.destroyed) DestroyNow(go);
			foreach (GameObject go in assets) go.destroyed = true;
			objects.Clear(); assets.Clear(); behaviours.Clear(); pending.Clear();
			coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); asyncLoads.Clear(); syncLoads.Clear();
			contacts.Clear(); Collider.all.Clear(); NavMeshAgent.all.Clear();
			Resources.cache.Clear(); loadedScenes.Clear(); exceptions.Clear();
			suspend = 0; buildingAsset = 0; loading = 0; fixedTime = 0f; inFrame = false; quitRequested = false;
			Time.time = 0f; Time.deltaTime = 0f; Time.realtimeSinceStartup = 0f; Time.frameCount = 0; Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f;
			Application.ResetState();
			PlayerPrefs.Reload();
		}

		// ---- one frame ----

		public static void Step()
		{
			inFrame = true;
			Time.frameCount++;
			Time.deltaTime = frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			// Real time is simulated here: it grows by frameTime each step and ignores timeScale,
			// whereas Unity's realtimeSinceStartup follows the wall clock.
			Time.realtimeSinceStartup += frameTime;

			foreach (SceneLoad load in asyncLoads.ToArray())
				if (load.frame < Time.frameCount)
				{
					asyncLoads.Remove(load);
					Load(load.name, load.additive);
					load.op.isDone = true;
					load.op.progress = 1f;
				}

			RunStarts();
			float dt = Time.deltaTime;
			// The number of fixed steps in a frame has no cap here, unlike Unity, which limits a
			// frame's time by Time.maximumDeltaTime. Inside FixedUpdate, Time.time keeps the
			// frame's value here, where Unity returns Time.fixedTime.
			for (fixedTime += dt; fixedTime >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f; fixedTime -= Time.fixedDeltaTime)
			{
				Time.deltaTime = Time.fixedDeltaTime;
				CallAll("FixedUpdate");
				Time.deltaTime = dt;
			}
			// Trigger contacts are found once per frame, after all fixed steps and even in a frame
			// that ran none, whereas Unity sends OnTrigger messages from each physics step.
			Triggers();
			CallAll("Update");
			RunInvokes();
			RunCoroutines(false);
			foreach (NavMeshAgent agent in NavMeshAgent.all.ToArray()) agent.Move(dt);
			Animation.UpdateAll(dt);  // legacy animations move on, their clips' events are sent
			CallAll("LateUpdate");
			CallAll("OnGUI");      // once a frame; GUI draws nothing, a host may press a GUILayout button by its label
			RunCoroutines(true);

			List<KeyValuePair<Object, float>> due = destroyQueue.FindAll(d => d.Value <= Time.time);
			destroyQueue.RemoveAll(d => d.Value <= Time.time);
			foreach (KeyValuePair<Object, float> d in due) DestroyNow(d.Key);
			inFrame = false;
			LoadWaiting();
		}

		static void RunStarts()
		{
			for (bool any = true; any;)
			{
				any = false;
				foreach (MonoBehaviour mb in Behaviours())
					if (!mb.started && mb.awoken && mb.enabledValue && !mb.destroyed && mb.gameObjectValue.activeNotified)
					{
						mb.started = true;
						any = true;
						Message(mb, "Start");
					}
			}
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.started && mb.enabledValue && !mb.destroyed && mb.gameObjectValue.activeNotified) Message(mb, message);
		}

		static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (!mb.destroyed && mb.gameObjectValue.activeNotified) Message(mb, message, args);
		}

		// ---- objects, activation, destruction ----

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<GameObject> assets = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<GameObject> pending = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static int suspend;
		static bool inFrame;
		static float fixedTime;
		internal static int buildingAsset;

		internal static List<GameObject> SceneObjects()
		{
			objects.RemoveAll(o => o.destroyed);
			return new List<GameObject>(objects);
		}

		static List<MonoBehaviour> Behaviours()
		{
			behaviours.RemoveAll(b => b.destroyed);
			return new List<MonoBehaviour>(behaviours);
		}

		internal static void Register(GameObject go)
		{
			if (go.isAsset) { assets.Add(go); return; }
			objects.Add(go);
			RefreshActive(go);
		}

		internal static void ComponentAdded(Component c)
		{
			GameObject go = c.gameObjectValue;
			if (go.isAsset) return;
			if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			RefreshActive(go);
		}

		// While suspended (a scene or a copy being built) objects get no messages; they get them all on Resume.
		internal static void Suspend() { suspend++; }
		internal static void Resume()
		{
			if (--suspend > 0) return;
			while (pending.Count > 0)
			{
				List<GameObject> list = pending;
				pending = new List<GameObject>();
				HashSet<GameObject> done = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
				foreach (GameObject go in list)
				{
					GameObject root = go.transform.root.gameObject;
					if (!root.destroyed && done.Add(root)) RefreshActive(root);
				}
			}
		}

		// Sends Awake/OnEnable or OnDisable to match the object's (and its children's) activeInHierarchy.
		internal static void RefreshActive(GameObject go)
		{
			if (go.isAsset || go.destroyed) return;
			if (suspend > 0) { pending.Add(go); return; }
			if (go.activeInHierarchy)
			{
				go.activeNotified = true;
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed || !go.activeNotified) continue;
					if (!mb.awoken)
					{
						mb.awoken = true;
						Message(mb, "Awake");
						Message(mb, "Main");
					}
					if (mb.enabledValue && !mb.enableNotified && go.activeNotified && !mb.destroyed)
					{
						mb.enableNotified = true;
						Message(mb, "OnEnable");
					}
				}
			}
			else if (go.activeNotified) Deactivate(go);
			Transform t = go.transform;
			for (int i = 0; i < t.childCount; i++) RefreshActive(t.GetChild(i).gameObject);
		}

		static void Deactivate(GameObject go)
		{
			go.activeNotified = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null) continue;
				if (mb.enableNotified)
				{
					mb.enableNotified = false;
					Message(mb, "OnDisable");
				}
				StopCoroutines(mb, null);
			}
		}

		internal static void RefreshEnabled(MonoBehaviour mb)
		{
			if (mb.destroyed || !mb.awoken || !mb.gameObjectValue.activeNotified) return;
			if (mb.enabledValue && !mb.enableNotified) { mb.enableNotified = true; Message(mb, "OnEnable"); }
			else if (!mb.enabledValue && mb.enableNotified) { mb.enableNotified = false; Message(mb, "OnDisable"); }
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				List<GameObject> tree = new List<GameObject>();
				AddTree(go, tree);
				foreach (GameObject g in tree) if (g.activeNotified) Deactivate(g);
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour) Destroyed((MonoBehaviour)c);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components) c.destroyed = true;
					g.destroyed = true;
				}
				go.transform.SetParentRaw(null);
				return;
			}
			Component comp = obj as Component;
			if (comp is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
				return;
			}
			if (comp is MonoBehaviour)
			{
				MonoBehaviour mb = (MonoBehaviour)comp;
				if (mb.enableNotified) { mb.enableNotified = false; Message(mb, "OnDisable"); }
				Destroyed(mb);
			}
			if (comp != null) comp.gameObjectValue.components.RemoveAll(c => ReferenceEquals(c, comp));
			obj.destroyed = true;
		}

		static void Destroyed(MonoBehaviour mb)
		{
			StopCoroutines(mb, null);
			CancelInvoke(mb, null);
			if (mb.awoken && !mb.destroyed) Message(mb, "OnDestroy");
		}

		static void AddTree(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			Transform t = go.transform;
			for (int i = 0; i < t.childCount; i++) AddTree(t.GetChild(i).gameObject, tree);
		}

		internal static Object[] FindObjects(Type type, bool all)
		{
			List<Object> list = new List<Object>();
			List<GameObject> source = SceneObjects();
			if (all) source.AddRange(assets.FindAll(a => !a.destroyed));
			foreach (GameObject go in source)
			{
				if (!all && !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) list.Add(c);
			}
			Object[] array = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), list.Count);
			list.CopyTo(array);
			return array;
		}

		// ---- scenes and prefabs ----

		class SceneLoad { public string name; public bool additive; public AsyncOperation op; public int frame; }

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> sceneOrder = new List<string>();
		static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		static readonly List<SceneLoad> asyncLoads = new List<SceneLoad>();
		static readonly List<SceneLoad> syncLoads = new List<SceneLoad>();

		static bool Known(string name)
		{
			if (name != null && scenes.ContainsKey(name)) return true;
			Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			return false;
		}

		// Application.LoadLevel*: a load asked for inside a frame happens at its end; an async one on the next frame.
		internal static AsyncOperation RequestLoad(string name, bool additive, bool async)
		{
			if (!Known(name)) return async ? new AsyncOperation { isDone = true, progress = 1f } : null;
			SceneLoad load = new SceneLoad { name = name, additive = additive, frame = Time.frameCount };
			if (async)
			{
				load.op = new AsyncOperation();
				asyncLoads.Add(load);
			}
			else if (inFrame || loading > 0) syncLoads.Add(load);
			else Load(name, additive);
			return load.op;
		}

		static int loading;

		// one asked for while a scene is being built waits until it is built
		static void Load(string name, bool additive)
		{
			if (!Known(name)) return;
			loading++;
			if (!additive)
			{
				foreach (GameObject go in SceneObjects())
					if (!go.destroyed && go.transform.parent == null && !KeptOnLoad(go)) DestroyNow(go);
				Application.loadedLevelName = name;
				Application.loadedLevel = sceneOrder.IndexOf(name);
			}
			loadedScenes.Add(name);
			Suspend();
			try { scenes[name](); }
			catch (Exception e) { Report(e); }
			finally { Resume(); }
			if (!additive) Broadcast("OnLevelWasLoaded", Application.loadedLevel);
			if (--loading == 0 && !inFrame) LoadWaiting();
		}

		static void LoadWaiting()
		{
			while (syncLoads.Count > 0)
			{
				SceneLoad load = syncLoads[0];
				syncLoads.RemoveAt(0);
				Load(load.name, load.additive);
			}
		}

		static bool KeptOnLoad(GameObject go)
		{
			if (go.dontDestroyOnLoad) return true;
			Transform t = go.transform;
			for (int i = 0; i < t.childCount; i++)
				if (KeptOnLoad(t.GetChild(i).gameObject)) return true;
			return false;
		}

		internal static GameObject BuildPrefab(string path)
		{
			Func<GameObject> build;
			if (!prefabs.TryGetValue(path, out build)) return null;
			buildingAsset++;
			try { return build(); }
			finally { buildingAsset--; }
		}

		// ---- messages by name ----

		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		// the first method of that name and parameter count, from the most derived class up
		static MethodInfo FindMethod(Type type, string name, int count)
		{
			(Type, string, int) key = (type, name, count);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == count) { found = m; break; }
			methods[key] = found;
			return found;
		}

		// Calls a method by name with these arguments; null when there is none. Exceptions are logged.
		internal static object Call(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
			return m == null ? null : Invoke(mb, m, args);
		}

		static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { Report(e); return null; }
		}

		// A message: called by name; one that returns IEnumerator runs as a coroutine.
		static bool Message(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
			if (m == null) return false;
			object result = Invoke(mb, m, args);
			if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result, name);
			return true;
		}

		internal static void Report(Exception e)
		{
			exceptions.Add(e);
			Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		// direction 0: the object, 1: it and its children, -1: it and its parents
		internal static void SendMessage(GameObject go, string name, bool hasValue, object value, SendMessageOptions options, int direction)
		{
			List<GameObject> targets = new List<GameObject>();
			if (direction > 0) AddTree(go, targets);
			else for (Transform t = go.transform; t != null; t = direction < 0 ? t.parent : null) targets.Add(t.gameObject);
			bool received = false;
			foreach (GameObject target in targets)
			{
				if (!target.activeInHierarchy) continue;
				foreach (Component c in target.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed) continue;
					if (hasValue && Message(mb, name, new object[] { value })) received = true;
					else if (Message(mb, name)) received = true;
					else if (!hasValue && FindMethod(mb.GetType(), name, 1) != null && Message(mb, name, new object[] { null })) received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// a class of a loaded assembly by its name (GetComponent("Name"), AddComponent("Name"))
		internal static Type FindType(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] all;
				try { all = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { all = e.Types; }
				foreach (Type t in all)
					if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
				if (found != null) break;
			}
			types[name] = found;
			return found;
		}

		// ---- Invoke ----

		class Invocation { public MonoBehaviour mb; public string name; public float due, repeat; }
		static readonly List<Invocation> invokes = new List<Invocation>();

		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat)
		{
			invokes.Add(new Invocation { mb = mb, name = name, due = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string name)
		{
			invokes.RemoveAll(i => ReferenceEquals(i.mb, mb) && (name == null || i.name == name));
		}

		internal static bool IsInvoking(MonoBehaviour mb, string name)
		{
			return invokes.Exists(i => ReferenceEquals(i.mb, mb) && (name == null || i.name == name));
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (!invokes.Contains(i) || i.due > Time.time) continue;
				if (i.repeat > 0f) i.due += i.repeat;
				else invokes.Remove(i);
				if (!i.mb.destroyed) Message(i.mb, i.name);
			}
		}

		// ---- coroutines ----

		static readonly List<Coroutine> coroutines = new List<Coroutine>();

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (mb.destroyed || mb.gameObjectValue.isAsset || !mb.gameObjectValue.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = mb, routine = routine, methodName = methodName };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour mb, object which)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (ReferenceEquals(co.owner, mb) && (which == null || which == co || which == co.routine || (which is string && (string)which == co.methodName)))
					Finish(co);
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
		}

		// Runs the coroutine to its next yield; a yielded IEnumerator (also a CustomYieldInstruction) runs nested, at once.
		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); Finish(co); return; }
				if (co.done) return;
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count > 0) continue;
					Finish(co);
					// one waiting on this coroutine goes on at once
					foreach (Coroutine waiting in coroutines.ToArray())
						if (waiting.wait == co && !waiting.done) Advance(waiting);
					return;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator) { co.stack.Push((IEnumerator)yielded); continue; }
				co.wait = yielded;
				co.waitFrame = Time.frameCount;
				co.waitUntil = yielded is WaitForSeconds ? Time.time + ((WaitForSeconds)yielded).seconds : 0f;
				// resumed in the order they yielded, like Unity's queue (a coroutine that waits for another's one-frame state sees it)
				if (coroutines.Remove(co)) coroutines.Add(co);
				return;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object wait = co.wait;
			if (wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (wait is WaitForSeconds) return Time.time >= co.waitUntil && Time.frameCount > co.waitFrame;
			if (wait is Coroutine) return ((Coroutine)wait).done;
			if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
			return Time.frameCount > co.waitFrame;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && Ready(co, endOfFrame)) Advance(co);
		}

		// ---- triggers: OnTriggerEnter/Stay/Exit between a trigger and another collider, one of them with a Rigidbody ----

		static HashSet<KeyValuePair<Collider, Collider>> contacts = new HashSet<KeyValuePair<Collider, Collider>>();

		static void Triggers()
		{
			List<Collider> live = Collider.Live();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			// each collider's body and world box once a frame: every pair is looked at
			Rigidbody[] bodies = live.ConvertAll(c => c.attachedRigidbody).ToArray();
			Bounds[] bounds = live.ConvertAll(c => c.bounds).ToArray();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					Rigidbody ra = bodies[i], rb = bodies[j];
					if ((ra == null && rb == null) || (ra != null && ReferenceEquals(ra, rb))) continue;
					if (bounds[i].Intersects(bounds[j]) && Physics.Overlap(a, b)) now.Add(new KeyValuePair<Collider, Collider>(a, b));
				}
			foreach (KeyValuePair<Collider, Collider> p in now)
				SendTrigger(p, contacts.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (KeyValuePair<Collider, Collider> p in contacts)
				if (!now.Contains(p) && p.Key.IsLive() && p.Value.IsLive()) SendTrigger(p, "OnTriggerExit");
			contacts = now;
		}

		static void SendTrigger(KeyValuePair<Collider, Collider> p, string message)
		{
			TriggerTo(p.Key, p.Value, message);
			TriggerTo(p.Value, p.Key, message);
		}

		// to the scripts on the collider's object and on its rigidbody's object (disabled scripts too, like Unity)
		static void TriggerTo(Collider self, Collider other, string message)
		{
			GameObject go = self.gameObjectValue;
			Rigidbody body = self.attachedRigidbody;
			foreach (GameObject target in body != null && body.gameObjectValue != go ? new[] { go, body.gameObjectValue } : new[] { go })
				foreach (Component c in target.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed && target.activeNotified) Message((MonoBehaviour)c, message, other);
		}
	}
}
