// Unity engine stand-in: the player's frame loop (what the Unity player runs each frame), and the entry point for
// the player program and tests. Public API:
//   PlayerLoop.RunFrame()            one frame: Time advances by FrameDelta; pending Start, Update, due Invokes,
//                                    coroutines, LateUpdate, WaitForEndOfFrame coroutines, due Destroys, level loads.
//   PlayerLoop.RunFrames(int n)      n frames, stopping early once the application quits.
//   PlayerLoop.FrameDelta            seconds one frame lasts (default 0: 1/Application.targetFrameRate if set, else 1/60).
//   PlayerLoop.Quit()                OnApplicationQuit to every active object, PlayerPrefs saved, IsQuitting set.
//   PlayerLoop.IsQuitting            true after Quit() or after a frame in which Application.Quit() was called.
//   PlayerLoop.Pause(bool paused)    OnApplicationPause(paused) to every active object.
//   PlayerLoop.Reset()               destroys every object (OnDisable/OnDestroy), drops coroutines, invokes and pending
//                                    loads, resets Time, the loaded level, the quit flag; tests call it between cases.
//   PlayerLoop.LevelLoading          event (levelName, additive) raised when a level load takes effect, so that the
//                                    host can build the scene's objects (no scene files exist).
//   PlayerLoop.LevelsLoaded          every level name loaded so far (additive ones too), in order.
// Exceptions thrown by game methods called from the loop are logged (Debug.LogException) and the loop goes on, as
// in Unity; PlayerLoop.ExceptionCount counts them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<AsyncOperation> s_LevelOps = new List<AsyncOperation>();
		static readonly List<string> s_LevelsLoaded = new List<string>();
		static readonly Dictionary<string, MethodInfo> s_MethodCache = new Dictionary<string, MethodInfo>();
		static bool s_QuitRequested;

		public static float FrameDelta { get; set; }
		public static bool IsQuitting { get; private set; }
		public static int ExceptionCount { get; private set; }
		public static IList<string> LevelsLoaded { get { return s_LevelsLoaded.AsReadOnly(); } }
		public static event Action<string, bool> LevelLoading;

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
			public float repeat;
		}

		// ---- the frame ---------------------------------------------------------------------------------------------

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count && !IsQuitting; i++)
				RunFrame();
		}

		public static void RunFrame()
		{
			float delta = FrameDelta > 0f ? FrameDelta : (Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60f);
			Time.Advance(delta);

			List<Component> comps = ActiveComponents();
			foreach (Component c in comps)
			{
				if (!c.m_Started && IsRunning(c))
				{
					c.m_Started = true;
					Call(c, "Start", null);
				}
			}
			// This loop sends no FixedUpdate and no OnGUI, both of which Unity's player sends.
			foreach (Component c in comps)
				if (c.m_Started && IsRunning(c))
					Call(c, "Update", null);

			RunInvokes();
			RunCoroutines(false);

			foreach (Component c in comps)
				if (c.m_Started && IsRunning(c))
					Call(c, "LateUpdate", null);

			RunCoroutines(true);
			RunDestroys();
			RunLevelLoads();

			if (s_QuitRequested)
			{
				s_QuitRequested = false;
				Quit();
			}
		}

		static bool IsRunning(Component c)
		{
			if (c.m_Destroyed || !c.m_Awoken || c.m_GameObject == null || c.m_GameObject.m_Destroyed)
				return false;
			Behaviour b = c as Behaviour;
			return (b == null || b.m_Enabled) && c.m_GameObject.activeInHierarchy;
		}

		static List<Component> ActiveComponents()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.activeInHierarchy)
					list.AddRange(go.m_Components);
			return list;
		}

		public static void Quit()
		{
			foreach (Component c in ActiveComponents())
				if (!c.m_Destroyed)
					Call(c, "OnApplicationQuit", null);
			PlayerPrefs.Save();
			IsQuitting = true;
		}

		internal static void RequestQuit() { s_QuitRequested = true; }

		public static void Pause(bool paused)
		{
			foreach (Component c in ActiveComponents())
				if (!c.m_Destroyed)
					Call(c, "OnApplicationPause", new object[] { paused });
		}

		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.transform.m_Parent == null)
					DestroyNow(go);
			s_Objects.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			s_LevelOps.Clear();
			s_LevelsLoaded.Clear();
			s_QuitRequested = false;
			IsQuitting = false;
			ExceptionCount = 0;
			Time.Reset();
			Application.ResetLevel();
			PlayerPrefs.Unload();
		}

		// ---- scene objects -----------------------------------------------------------------------------------------

		internal static void Register(GameObject go) { s_Objects.Add(go); }

		internal static GameObject[] SceneObjects()
		{
			List<GameObject> list = new List<GameObject>(s_Objects.Count);
			foreach (GameObject go in s_Objects)
				if (!go.m_Destroyed)
					list.Add(go);
			return list.ToArray();
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = asm.GetType(name, false) ?? asm.GetType("UnityEngine." + name, false);
				if (t != null && typeof(Component).IsAssignableFrom(t))
					return t;
			}
			return null;
		}

		// ---- messages ----------------------------------------------------------------------------------------------

		// The instance method named name on type or its bases (private ones too, as Unity finds them), taking no
		// parameter, or (withValue) one parameter that value fits; null if none.
		internal static MethodInfo FindMethod(Type type, string name, object value, bool withValue = true)
		{
			string key = type.AssemblyQualifiedName + ":" + name + ":" + (!withValue ? "" : value == null ? "-" : value.GetType().FullName);
			MethodInfo found;
			if (s_MethodCache.TryGetValue(key, out found))
				return found;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			MethodInfo noArg = null;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(flags))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					ParameterInfo[] ps = m.GetParameters();
					if (!withValue && ps.Length > 0)
						continue;
					if (ps.Length == 1 && value != null && ps[0].ParameterType.IsInstanceOfType(value))
					{
						found = m;
						break;
					}
					if (ps.Length == 1 && value == null && !ps[0].ParameterType.IsValueType)
					{
						found = m;
						break;
					}
					if (ps.Length == 0 && noArg == null)
						noArg = m;
				}
			}
			if (found == null)
				found = noArg;
			s_MethodCache[key] = found;
			return found;
		}

		// Calls the named method on c if it has one; a returned IEnumerator runs as a coroutine. False if none.
		static bool Call(Component c, string name, object[] args)
		{
			MethodInfo m = FindMethod(c.GetType(), name, args != null ? args[0] : null, args != null);
			if (m == null)
				return false;
			object[] pass = m.GetParameters().Length == 0 ? null : args;
			try
			{
				object result = m.Invoke(c, pass);
				IEnumerator routine = result as IEnumerator;
				MonoBehaviour mb = c as MonoBehaviour;
				if (routine != null && mb != null)
					StartCoroutine(mb, routine, null);
			}
			catch (TargetInvocationException e)
			{
				ReportException(e.InnerException ?? e);
			}
			return true;
		}

		internal static void ReportException(Exception e)
		{
			ExceptionCount++;
			Debug.LogException(e);
		}

		internal static bool SendMessageTo(GameObject go, string methodName, object value)
		{
			if (go.m_Destroyed || !go.activeInHierarchy)
				return false;
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
				if (!c.m_Destroyed && c is MonoBehaviour)
					received |= Call(c, methodName, new object[] { value });
			return received;
		}

		// ---- activation --------------------------------------------------------------------------------------------

		static void CollectActiveTree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform.m_Children)
				if (child.m_GameObject.m_ActiveSelf)
					CollectActiveTree(child.m_GameObject, list);
		}

		internal static void HierarchyActiveChanged(GameObject root, bool active)
		{
			List<GameObject> tree = new List<GameObject>();
			CollectActiveTree(root, tree);
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					if (c.m_Destroyed)
						continue;
					if (active)
					{
						if (!go.activeInHierarchy)
							break;
						Awaken(c);
					}
					else
					{
						Disable(c);
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null)
							StopCoroutines(mb, null, null, null);
					}
				}
			}
		}

		// Awake once, then OnEnable if enabled: what a component gets on an active object.
		static void Awaken(Component c)
		{
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				Call(c, "Awake", null);
			}
			Behaviour b = c as Behaviour;
			if (!c.m_Destroyed && !c.m_EnableCalled && (b == null || b.m_Enabled) && c.m_GameObject.activeInHierarchy)
			{
				c.m_EnableCalled = true;
				Call(c, "OnEnable", null);
			}
		}

		static void Disable(Component c)
		{
			if (c.m_EnableCalled)
			{
				c.m_EnableCalled = false;
				Call(c, "OnDisable", null);
			}
		}

		internal static void ComponentAdded(Component c) { Awaken(c); }

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.m_GameObject == null || !b.m_Awoken || !b.m_GameObject.activeInHierarchy)
				return;
			if (b.m_Enabled)
				Awaken(b);
			else
				Disable(b);
		}

		// ---- Instantiate -------------------------------------------------------------------------------------------

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			if (ReferenceEquals(original, null) || original.m_Destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source == null && original is Component)
				source = ((Component)original).gameObject;
			if (source == null)
			{
				// Only GameObjects get "(Clone)" added to their name here, and other objects keep
				// theirs. Unity appends "(Clone)" to the name of every instantiated object.
				Object copy = original.ShallowCopy();
				copy.AfterClone(new Dictionary<Object, Object> { { original, copy } });
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneTree(source, map, pairs);
			clone.m_Name = source.m_Name + "(Clone)";
			foreach (KeyValuePair<Component, Component> p in pairs)
				CopyFields(p.Key, p.Value, map);
			foreach (KeyValuePair<Component, Component> p in pairs)
				p.Value.AfterClone(map);

			Transform t = clone.transform;
			if (parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
			}
			if (position.HasValue)
				t.position = position.Value;
			if (rotation.HasValue)
				t.rotation = rotation.Value;
			if (clone.activeInHierarchy)
				HierarchyActiveChanged(clone, true);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(source.m_Name, false);
			go.m_ActiveSelf = source.m_ActiveSelf;
			go.layer = source.layer;
			go.tag = source.tag;
			go.hideFlags = source.hideFlags;
			map[source] = go;
			Transform st = source.transform, gt = go.transform;
			map[st] = gt;
			gt.localPosition = st.localPosition;
			gt.localRotation = st.localRotation;
			gt.localScale = st.localScale;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				Component copy = go.CreateComponent(c.GetType());
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in st.m_Children)
			{
				GameObject childCopy = CloneTree(child.m_GameObject, map, pairs);
				childCopy.transform.m_Parent = gt;
				gt.m_Children.Add(childCopy.transform);
			}
			return go;
		}

		static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;

		// Copies what Unity's serialisation carries: for game types the public and [SerializeField] fields of
		// serialisable types; for the engine's own types all their fields. References into the copied hierarchy
		// point at the copies; arrays and lists are copied.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			Behaviour fb = from as Behaviour;
			if (fb != null)
				((Behaviour)to).m_Enabled = fb.m_Enabled;
			to.hideFlags = from.hideFlags;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == s_EngineAssembly;
				foreach (FieldInfo f in t.GetFields(flags))
				{
					if (f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					if (!engine && !((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType)))
						continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializable(t.GetGenericArguments()[0]);
			if (t.IsValueType)
				return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object CopyValue(object value, Dictionary<Object, Object> map) { return CopyValue(value, map, 0); }

		// depth: how deep in plain [Serializable] objects we are (Unity stops at 7 levels)
		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			// A null field of a plain [Serializable] class stays null in the copy here. Unity's
			// serialisation gives such a field a new instance instead.
			if (value == null)
				return null;
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type type = value.GetType();
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				if (!type.GetElementType().IsPrimitive && !type.GetElementType().IsEnum)
					for (int i = 0; i < copy.Length; i++)
						copy.SetValue(CopyValue(copy.GetValue(i), map, depth), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					list.Add(CopyValue(item, map, depth));
				return list;
			}
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || !IsSerializable(type) || depth >= 7)
				return value;
			// a plain [Serializable] struct or class: a new one with its serialised fields copied
			object result = type.IsValueType ? value : RuntimeHelpers.GetUninitializedObject(type);
			if (!type.IsValueType)
			{
				ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (ctor != null)
					ctor.Invoke(result, null);
			}
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !IsSerializable(f.FieldType))
						continue;
					f.SetValue(result, CopyValue(f.GetValue(value), map, depth + 1));
				}
			}
			return result;
		}

		// ---- Destroy -----------------------------------------------------------------------------------------------

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (delay <= 0f)
			{
				if (obj.m_DestroyPending)
					return;
				obj.m_DestroyPending = true;
			}
			s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroys()
		{
			List<Object> due = new List<Object>();
			for (int i = 0; i < s_Destroys.Count; i++)
			{
				if (s_Destroys[i].Value <= Time.time)
				{
					due.Add(s_Destroys[i].Key);
					s_Destroys.RemoveAt(i);
					i--;
				}
			}
			foreach (Object o in due)
				if (!o.m_Destroyed)
					DestroyNow(o);
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				List<GameObject> tree = new List<GameObject>();
				CollectTree(go, tree);
				foreach (GameObject g in tree)
					foreach (Component c in g.m_Components.ToArray())
						if (!c.m_Destroyed)
							Disable(c);
				foreach (GameObject g in tree)
					foreach (Component c in g.m_Components.ToArray())
						if (!c.m_Destroyed)
							DestroyComponent(c);
				Transform t = go.transform;
				if (t.m_Parent != null)
				{
					t.m_Parent.m_Children.Remove(t);
					t.m_Parent = null;
				}
				foreach (GameObject g in tree)
				{
					g.m_Destroyed = true;
					s_Objects.Remove(g);
				}
			}
			else if (comp != null)
			{
				if (comp is Transform)
				{
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				Disable(comp);
				DestroyComponent(comp);
				if (comp.m_GameObject != null)
					comp.m_GameObject.m_Components.Remove(comp);
			}
			else
			{
				obj.m_Destroyed = true;
			}
		}

		static void CollectTree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform.m_Children.ToArray())
				CollectTree(child.m_GameObject, list);
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_Awoken)
				Call(c, "OnDestroy", null);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				StopCoroutines(mb, null, null, null);
				CancelInvoke(mb, null);
			}
			c.m_Destroyed = true;
		}

		// ---- Invoke ------------------------------------------------------------------------------------------------

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			s_Invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_Invokes.RemoveAll(e => e.owner == owner && (method == null || e.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return s_Invokes.Exists(e => e.owner == owner && (method == null || e.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.due > Time.time || !s_Invokes.Contains(e))
					continue;
				if (e.owner.m_Destroyed)
				{
					s_Invokes.Remove(e);
					continue;
				}
				if (e.repeat > 0f)
					e.due += e.repeat;
				else
					s_Invokes.Remove(e);
				if (!Call(e.owner, e.method, null))
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
			}
		}

		// ---- coroutines --------------------------------------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
				return null;
			if (owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine, methodName);
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName, IEnumerator routine, Coroutine coroutine)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Owner != owner)
					continue;
				if (methodName != null && co.m_MethodName != methodName)
					continue;
				if (routine != null && co.m_Routine != routine)
					continue;
				if (coroutine != null && co != coroutine)
					continue;
				Finish(co);
			}
		}

		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			s_Coroutines.Remove(co);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done)
					continue;
				if (co.m_Owner.m_Destroyed || co.m_Owner.m_GameObject == null || !co.m_Owner.m_GameObject.activeInHierarchy)
				{
					Finish(co);
					continue;
				}
				if (Ready(co, endOfFrame))
					Step(co);
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.m_Wait;
			if (w is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame)
				return false;
			// With no FixedUpdate here, WaitForFixedUpdate just resumes on the next frame, like a
			// null yield. In Unity it resumes after the next physics step.
			if (w == null || w is WaitForFixedUpdate)
				return Time.frameCount >= co.m_ResumeFrame;
			if (w is WaitForSeconds)
				return Time.time >= co.m_ResumeTime;
			if (w is Coroutine)
				return ((Coroutine)w).m_Done;
			if (w is AsyncOperation)
				return ((AsyncOperation)w).isDone;
			PropertyInfo isDone = w.GetType().GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
			if (isDone != null && isDone.PropertyType == typeof(bool))
				return (bool)isDone.GetValue(w, null);
			return Time.frameCount >= co.m_ResumeFrame;
		}

		static void Step(Coroutine co)
		{
			bool more;
			try
			{
				more = co.m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				ReportException(e);
				more = false;
			}
			if (!more || co.m_Done)
			{
				Finish(co);
				// what waited on this one goes on at once, as in Unity
				foreach (Coroutine waiting in s_Coroutines.ToArray())
					if (waiting.m_Wait == co && !waiting.m_Done)
						Step(waiting);
				return;
			}
			object y = co.m_Routine.Current;
			co.m_ResumeFrame = Time.frameCount + 1;
			if (y is WaitForSeconds)
				co.m_ResumeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
			else if (y is IEnumerator)
			{
				Coroutine child = StartCoroutine(co.m_Owner, (IEnumerator)y, null);
				co.m_Wait = child;
				if (child != null && child.m_Done && !co.m_Done)
					Step(co);
				return;
			}
			co.m_Wait = y;
		}

		// ---- levels ------------------------------------------------------------------------------------------------

		internal static AsyncOperation QueueLevelLoad(string name, int index, bool additive)
		{
			AsyncOperation op = new AsyncOperation();
			op.m_LevelName = name;
			op.m_LevelIndex = index;
			op.m_Additive = additive;
			s_LevelOps.Add(op);
			return op;
		}

		static void RunLevelLoads()
		{
			foreach (AsyncOperation op in s_LevelOps.ToArray())
			{
				if (!op.allowSceneActivation)
				{
					op.progress = 0.9f;
					continue;
				}
				s_LevelOps.Remove(op);
				LoadLevelNow(op.m_LevelName, op.m_LevelIndex, op.m_Additive);
				op.progress = 1f;
				op.isDone = true;
			}
		}

		static void LoadLevelNow(string name, int index, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject go in s_Objects.ToArray())
					if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroyOnLoad)
						DestroyNow(go);
				Application.SetLoadedLevel(name, index);
				Time.LevelLoaded();
			}
			s_LevelsLoaded.Add(name);
			Debug.Log("Application: level " + (name ?? index.ToString()) + (additive ? " loaded additively" : " loaded") + " (no scene file: nothing is loaded)");
			if (LevelLoading != null)
			{
				try
				{
					LevelLoading(name, additive);
				}
				catch (Exception e)
				{
					ReportException(e);
				}
			}
			if (!additive)
				foreach (Component c in ActiveComponents())
					if (!c.m_Destroyed)
						Call(c, "OnLevelWasLoaded", new object[] { Application.loadedLevel });
		}
	}
}
