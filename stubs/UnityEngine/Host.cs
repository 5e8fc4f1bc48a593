// Engine stand-in: the player loop that the engine runs and the host drives. It keeps the scene,
// runs the life cycle, messages, invokes, coroutines, trigger overlaps, destroys and level loads,
// one frame at a time on a simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		sealed class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float time, rate;
			public bool cancelled;
		}

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<Action> nextFrame = new List<Action>();
		static readonly List<string> levelNames = new List<string>();
		static readonly Dictionary<string, Action> levelBuilders = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static HashSet<long> overlaps = new HashSet<long>();
		static string pendingLevel;

		/// <summary>Exceptions thrown by the game's message methods: logged and kept, as the engine logs them and goes on.</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();
		public static bool quitRequested;
		public static int frameCount { get; private set; }

		public static void Reset()
		{
			foreach (GameObject go in objects) MarkDestroyed(go);
			objects.Clear();
			invokes.Clear();
			coroutines.Clear();
			destroys.Clear();
			nextFrame.Clear();
			levelNames.Clear();
			levelBuilders.Clear();
			overlaps.Clear();
			exceptions.Clear();
			pendingLevel = null;
			quitRequested = false;
			frameCount = 0;
			Time.Reset();
			Input.Reset();
			Application.Reset();
			PlayerPrefs.Reload();
		}

		public static void RegisterLevel(string name, Action build)
		{
			if (!levelBuilders.ContainsKey(name)) levelNames.Add(name);
			levelBuilders[name] = build;
		}

		/// <summary>A GameObject outside the scene: it gets no messages and no search finds it; Instantiate makes a live copy.</summary>
		public static GameObject Prefab(string name, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			if (parent == null) go.prefab = true;
			else go.transform.SetParent(parent, false);
			return go;
		}

		public static void NextFrame(Action action) { nextFrame.Add(action); }

		public static void Run(float seconds, float deltaTime = 1f / 60f)
		{
			for (float t = 0f; t < seconds - 1e-4f && !quitRequested; t += deltaTime) Step(deltaTime);
		}

		public static void Step(float deltaTime = 1f / 60f)
		{
			frameCount++;
			Time.Advance(deltaTime);
			Action[] actions = nextFrame.ToArray();
			nextFrame.Clear();
			foreach (Action action in actions) Guard(action);

			foreach (Behaviour b in LiveBehaviours())
			{
				if (!b.started && b.awoken && Live(b)) { b.started = true; Call(b, "Start"); }
			}
			foreach (Behaviour b in LiveBehaviours())
			{
				if (b.started && Live(b)) Call(b, "Update");
			}
			RunInvokes();
			RunCoroutines(false);
			// Trigger messages are sent here after Update, invokes and the per-frame coroutines.
			// In Unity the physics step and its trigger messages run before Update.
			RunTriggers();
			foreach (Behaviour b in LiveBehaviours())
			{
				// OnGUI is called once per frame here. Unity calls it at least twice per frame,
				// for the layout and repaint events, and again for each input event.
				if (Live(b)) Call(b, "OnGUI");
			}
			RunCoroutines(true);
			RunDestroys();
			RunLevelLoad();
			Input.EndFrame();
		}

		/// <summary>The application goes to the background (true) or comes back (false).</summary>
		public static void Pause(bool paused)
		{
			foreach (GameObject go in SceneObjects(true))
			{
				foreach (Component c in go.components.ToArray()) Call(c, "OnApplicationPause", paused, true);
			}
		}

		// ---- scene ----

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static IEnumerable<GameObject> SceneObjects(bool activeOnly)
		{
			objects.RemoveAll(o => o.destroyed);
			foreach (GameObject go in objects.ToArray())
			{
				if (go.inScene && (!activeOnly || go.activeInHierarchy)) yield return go;
			}
		}

		internal static IEnumerable<Component> SceneComponents(Type type, bool activeOnly)
		{
			foreach (GameObject go in SceneObjects(activeOnly))
			{
				foreach (Component c in go.components.ToArray())
				{
					if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
				}
			}
		}

		static List<Behaviour> LiveBehaviours()
		{
			List<Behaviour> list = new List<Behaviour>();
			foreach (Component c in SceneComponents(typeof(Behaviour), true))
			{
				Behaviour b = (Behaviour)c;
				if (b.enabled) list.Add(b);
			}
			return list;
		}

		static bool Live(Behaviour b) { return !b.destroyed && b.enabled && b.gameObject.inScene && b.gameObject.activeInHierarchy; }

		static void Subtree(GameObject go, bool activeChildrenOnly, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (!activeChildrenOnly || child.gameObject.activeSelf) Subtree(child.gameObject, activeChildrenOnly, into);
			}
		}

		// ---- life cycle ----

		internal static void ComponentAdded(Component c)
		{
			Serialization.ApplyDefaults(c, 0);
			Behaviour b = c as Behaviour;
			if (b == null || !c.gameObject.inScene || !c.gameObject.activeInHierarchy) return;
			Awake(b);
			if (b.enabled && c.gameObject.activeInHierarchy && !b.destroyed) Enable(b);
		}

		static void Awake(Behaviour b)
		{
			if (b.awoken) return;
			b.awoken = true;
			Serialization.ApplyDefaults(b, 0);
			Call(b, "Awake");
		}

		static void Enable(Behaviour b)
		{
			if (b.enabledCalled) return;
			b.enabledCalled = true;
			Call(b, "OnEnable");
		}

		static void Disable(Behaviour b)
		{
			if (!b.enabledCalled) return;
			b.enabledCalled = false;
			Call(b, "OnDisable");
		}

		internal static void ActivityChanged(GameObject go, bool nowActive)
		{
			if (!go.inScene) return;
			List<GameObject> tree = new List<GameObject>();
			Subtree(go, true, tree);
			foreach (GameObject each in tree)
			{
				foreach (Component c in each.components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b == null || b.destroyed) continue;
					if (nowActive)
					{
						if (!each.activeInHierarchy) break;
						Awake(b);
						if (b.enabled && each.activeInHierarchy && !b.destroyed) Enable(b);
					}
					else
					{
						if (each.activeInHierarchy) break;
						Disable(b);
						StopCoroutines(b as MonoBehaviour, null);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.destroyed || !b.gameObject.inScene || !b.gameObject.activeInHierarchy) return;
			if (b.enabled) { Awake(b); Enable(b); }
			else Disable(b);
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject;
			if (source == null && original is Component) source = ((Component)original).gameObject;
			if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Serialization.CloneTree(source, map);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position ?? source.transform.position;
			copy.transform.rotation = rotation ?? source.transform.rotation;
			copy.prefab = false;
			if (copy.activeInHierarchy) ActivityChanged(copy, true);
			return map[original];
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (obj == null) return;
			destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				List<GameObject> tree = new List<GameObject>();
				Subtree(go, false, tree);
				if (go.inScene && go.activeInHierarchy) ActivityChanged(go, false);
				foreach (GameObject each in tree)
				{
					foreach (Component c in each.components.ToArray())
					{
						Behaviour b = c as Behaviour;
						if (b != null && b.awoken && each.inScene) Call(b, "OnDestroy");
					}
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				foreach (GameObject each in tree) MarkDestroyed(each);
				return;
			}
			Component component = obj as Component;
			if (component == null) { obj.destroyed = true; return; }
			if (component is Transform) { DestroyNow(component.gameObject); return; }
			Behaviour behaviour = component as Behaviour;
			if (behaviour != null && component.gameObject.inScene)
			{
				Disable(behaviour);
				if (behaviour.awoken) Call(behaviour, "OnDestroy");
			}
			component.destroyed = true;
			component.gameObject.components.Remove(component);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> pending in destroys.ToArray())
			{
				if (pending.Value > Time.time + 1e-4f) continue;
				destroys.Remove(pending);
				DestroyNow(pending.Key);
			}
		}

		internal static void LoadLevel(string name) { pendingLevel = name; }

		static void RunLevelLoad()
		{
			if (pendingLevel == null) return;
			string name = pendingLevel;
			pendingLevel = null;
			Action build;
			if (!levelBuilders.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in SceneObjects(false))
			{
				if (go.transform.parent == null && !go.keep) DestroyNow(go);
			}
			overlaps.Clear();
			Guard(build);
			int index = levelNames.IndexOf(name);
			foreach (GameObject go in new List<GameObject>(SceneObjects(true)))
			{
				foreach (Component c in go.components.ToArray()) Call(c, "OnLevelWasLoaded", index, true);
			}
		}

		// ---- messages ----

		internal static void SendMessage(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options, bool broadcast)
		{
			if (go == null || !go.activeInHierarchy) return;
			List<GameObject> targets = new List<GameObject>();
			if (broadcast) Subtree(go, true, targets);
			else targets.Add(go);
			bool received = false;
			foreach (GameObject target in targets)
			{
				if (!target.activeInHierarchy) continue;
				foreach (Component c in target.components.ToArray())
				{
					if (!c.destroyed && Call(c, methodName, value, hasValue)) received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		static MethodInfo FindMethod(Type type, string name, bool hasValue)
		{
			(Type, string, bool) key = (type, name, hasValue);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int count = m.GetParameters().Length;
					if (m.Name != name || count > 1 || m.IsGenericMethod) continue;
					if (found == null || (count == 1) == hasValue) found = m;
				}
				if (found != null) break;
			}
			methods[key] = found;
			return found;
		}

		/// <summary>Calls a message method (0 or 1 parameter, any access); false when the component has none.</summary>
		internal static bool Call(Component c, string name, object value = null, bool hasValue = false)
		{
			object result;
			return TryCall(c, name, value, hasValue, out result);
		}

		internal static object CallForResult(Component c, string name, object value)
		{
			object result;
			TryCall(c, name, value, value != null, out result);
			return result;
		}

		static bool TryCall(Component c, string name, object value, bool hasValue, out object result)
		{
			result = null;
			if (!(c is MonoBehaviour)) return false;
			MethodInfo m = FindMethod(c.GetType(), name, hasValue);
			if (m == null) return false;
			ParameterInfo[] parameters = m.GetParameters();
			object[] args = null;
			if (parameters.Length == 1)
			{
				Type p = parameters[0].ParameterType;
				object arg = value;
				if (arg != null && !p.IsInstanceOfType(arg))
				{
					try { arg = Convert.ChangeType(arg, p); }
					catch (Exception) { Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name); return true; }
				}
				if (arg == null && p.IsValueType) arg = Activator.CreateInstance(p);
				args = new object[] { arg };
			}
			try { result = m.Invoke(c, args); }
			catch (TargetInvocationException e) { Report(e.InnerException); }
			return true;
		}

		static void Guard(Action action)
		{
			try { action(); }
			catch (Exception e) { Report(e); }
		}

		static void Report(Exception e)
		{
			exceptions.Add(e);
			Debug.LogException(e);
		}

		// ---- invokes ----

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float rate)
		{
			invokes.Add(new Invocation { target = target, method = method, time = Time.time + time, rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			foreach (Invocation i in invokes)
			{
				if (i.target == (object)target && (method == null || i.method == method)) i.cancelled = true;
			}
			invokes.RemoveAll(i => i.cancelled);
		}

		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return invokes.Exists(i => i.target == (object)target && i.method == method && !i.cancelled);
		}

		static void RunInvokes()
		{
			List<Invocation> due = invokes.FindAll(i => i.time <= Time.time + 1e-4f);
			due.Sort((a, b) => a.time.CompareTo(b.time));
			foreach (Invocation i in due)
			{
				if (i.cancelled) continue;
				if (i.target.destroyed) { invokes.Remove(i); continue; }
				if (i.rate > 0f)
				{
					i.time += i.rate;
					if (i.time <= Time.time) i.time = Time.time + i.rate;
				}
				else invokes.Remove(i);
				if (!Call(i.target, i.method)) Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine { owner = owner, methodName = methodName };
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			co.routines.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			if (owner == null) return;
			foreach (Coroutine co in coroutines)
			{
				if (co.owner == (object)owner && (methodName == null || co.methodName == methodName)) co.done = true;
			}
		}

		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.routines.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); co.done = true; return; }
				if (!more)
				{
					co.routines.Pop();
					if (co.routines.Count == 0) co.done = true;
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator) { co.routines.Push((IEnumerator)yielded); continue; }
				co.waitingFor = yielded;
				co.resumeFrame = yielded is WaitForEndOfFrame ? frameCount : frameCount + 1;
				if (yielded is WaitForSeconds) co.resumeTime = Time.time + ((WaitForSeconds)yielded).seconds;
				return;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if ((co.waitingFor is WaitForEndOfFrame) != endOfFrame || frameCount < co.resumeFrame) continue;
				WWW www = co.waitingFor as WWW;
				Coroutine inner = co.waitingFor as Coroutine;
				if (www != null && !www.isDone) continue;
				if (inner != null && !inner.done) continue;
				if (co.waitingFor is WaitForSeconds && Time.time < co.resumeTime) continue;
				Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- physics ----

		internal static List<Collider> ActiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Component c in SceneComponents(typeof(Collider), true))
			{
				if (((Collider)c).enabled) list.Add((Collider)c);
			}
			return list;
		}

		static void RunTriggers()
		{
			List<Collider> colliders = ActiveColliders();
			HashSet<long> now = new HashSet<long>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (a.gameObject == b.gameObject) continue;
					// Any two enabled colliders on different objects whose centres are closer than
					// the sum of their radii count as overlapping, whatever isTrigger says. In
					// Unity at least one of the two must be a trigger and a rigidbody must be
					// involved.
					if (Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius) continue;
					long key = ((long)Math.Min(a.GetInstanceID(), b.GetInstanceID()) << 32) | (uint)Math.Max(a.GetInstanceID(), b.GetInstanceID());
					now.Add(key);
					if (overlaps.Contains(key)) continue;
					foreach (Component c in a.gameObject.components.ToArray()) if (a.gameObject.activeInHierarchy) Call(c, "OnTriggerEnter", b, true);
					foreach (Component c in b.gameObject.components.ToArray()) if (b.gameObject.activeInHierarchy) Call(c, "OnTriggerEnter", a, true);
				}
			}
			// When a pair stops overlapping it is simply dropped from the set. No OnTriggerExit is
			// sent, and no OnTriggerStay is sent for pairs that keep overlapping, unlike Unity.
			overlaps = now;
		}
	}
}
