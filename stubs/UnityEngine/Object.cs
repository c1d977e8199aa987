// A plain stand-in for the Unity engine: Object with Unity's fake null, components, game objects
// and transforms, Instantiate as a deep copy, and the serialization defaults Unity applies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";
		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b); return ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object o) { if (!IsNull(o)) Player.pendingDestroy.Add(o); }
		public static void DestroyImmediate(Object o) { Player.DestroyNow(o); }
		/// <summary>
		/// Here the root of the object's hierarchy is marked; Unity accepts only a root object or a
		/// component on one, and warns and skips anything else.
		/// </summary>
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o is Component ? ((Component)o).gameObject : null);
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}
		public static Object FindObjectOfType(Type type)
		{
			foreach (Component c in Player.Live<Component>()) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public static Object Instantiate(Object original) { return Serializer.Clone(original); }
		/// <summary>
		/// Awake and OnEnable of the copy already run inside Clone, before these lines move it, so
		/// they see the original's place; in Unity they see the given position and rotation.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Serializer.Clone(original);
			Transform t = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public Type type; public RequireComponent(Type t) { type = t; } }

	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken;
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponentInChildren<T>() { T[] all = owner.GetComponentsInChildren<T>(); return all.Length > 0 ? all[0] : default(T); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
		// Unity 4's Collider and Renderer are Components with their own switch; Behaviour overrides this.
		internal virtual bool IsEnabled { get { return true; } }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal override bool IsEnabled { get { return isEnabled; } }
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (owner != null && owner.activeInHierarchy && awoken) Player.SendTo(this, value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad, asset;
		bool active = true;
		Transform ownTransform;
		/// <summary>
		/// Any number is kept in this stub; Unity reports an error for a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is taken here, while Unity throws for a tag that is not defined in its tag
		/// list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			Player.allObjects.Add(this);
			ownTransform = (Transform)AddComponent(typeof(Transform));
			foreach (Type t in types) AddComponent(t);
		}
		public Transform transform { get { return ownTransform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && !asset && (ownTransform == null || ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			if (!value)
			{
				List<Behaviour> leaving = ActiveBehaviours();
				active = false;
				foreach (Behaviour b in leaving) { Player.SendTo(b, "OnDisable", null); if (b is MonoBehaviour) Player.StopCoroutines((MonoBehaviour)b); }
			}
			else
			{
				active = true;
				if (activeInHierarchy) Player.Activate(this);
			}
		}

		internal List<Behaviour> ActiveBehaviours()
		{
			List<Behaviour> list = new List<Behaviour>();
			if (!activeInHierarchy) return list;
			foreach (Component c in GetComponentsInChildren<Component>())
				if (c is Behaviour && ((Behaviour)c).enabled && c.awoken) list.Add((Behaviour)c);
			return list;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = Serializer.Create(type);
			c.owner = this;
			components.Add(c);
			Player.allComponents.Add(c);
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			if (activeInHierarchy && !Player.building) Player.Activate(c);
			return c;
		}

		public T GetComponent<T>() { foreach (Component c in components) if (c is T && !c.destroyed) return (T)(object)c; return default(T); }
		public Component GetComponent(Type type) { foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
		public T[] GetComponentsInChildren<T>() { List<T> list = new List<T>(); Collect(list, false); return list.ToArray(); }
		internal void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components) if (c is T && !c.destroyed) list.Add((T)(object)c);
			foreach (Transform child in ownTransform.children.ToArray()) child.gameObject.Collect(list, includeInactive);
		}

		/// <summary>
		/// Only whole names are compared in this stub; Unity also takes a path such as
		/// "/Parent/Child".
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject g in Player.allObjects.ToArray()) if (!g.destroyed && g.activeInHierarchy && g.name == name) return g;
			return null;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		internal Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return parentTransform == null ? m : parentTransform.localToWorldMatrix * m;
			}
		}
		internal Vector3 lossyScale
		{
			get { Vector3 s = parentTransform == null ? Vector3.one : parentTransform.lossyScale; return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z); }
		}
		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position; Quaternion r = rotation; Vector3 s = lossyScale;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = p; rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
		}
		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public void Translate(Vector3 v) { position = position + TransformDirection(v); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 target)
		{
			Vector3 forward = target - position;
			if (forward.sqrMagnitude < 1e-12f) return;
			Quaternion yaw = Quaternion.FromToRotation(Vector3.forward, new Vector3(forward.x, 0, forward.z).sqrMagnitude > 1e-12f ? new Vector3(forward.x, 0, forward.z) : Vector3.forward);
			rotation = Quaternion.FromToRotation(yaw * Vector3.forward, forward) * yaw;
		}
		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint(p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return localToWorldMatrix.inverse.MultiplyPoint(p); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	// Builds components as Unity does and copies objects for Instantiate.
	static class Serializer
	{
		internal static Component Create(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			FillDefaults(c, 0);
			return c;
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
			if (!f.IsPublic && f.GetCustomAttribute(typeof(SerializeField)) == null) return false;
			return f.DeclaringType.Namespace != "UnityEngine" || f.DeclaringType.IsSerializable;
		}

		internal static IEnumerable<FieldInfo> Fields(Type t)
		{
			for (; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) yield return f;
		}

		static bool IsDataClass(Type t)
		{
			return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray
				&& t.IsSerializable;
		}

		// Strings empty, arrays empty, serializable classes made: what a scene leaves when it sets nothing.
		internal static void FillDefaults(object o, int depth)
		{
			// Nesting deeper than this is left unfilled in this stub; Unity's serializer fills up
			// to ten levels before it stops.
			if (depth > 6) return;
			foreach (FieldInfo f in Fields(o.GetType()))
			{
				object current = f.GetValue(o);
				if (current is Array && IsDataClass(f.FieldType.GetElementType()))
					for (int i = 0; i < ((Array)current).Length; i++)
						if (((Array)current).GetValue(i) == null) ((Array)current).SetValue(NewData(f.FieldType.GetElementType(), depth + 1), i);
				if (current != null) { if (IsDataClass(f.FieldType)) FillDefaults(current, depth + 1); continue; }
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(o, "");
				else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
				else if (IsDataClass(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
					f.SetValue(o, NewData(t, depth + 1));
			}
		}

		static object NewData(Type t, int depth)
		{
			object value = Activator.CreateInstance(t, true);
			FillDefaults(value, depth);
			return value;
		}

		internal static Object Clone(Object original)
		{
			GameObject go = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool wasBuilding = Player.building;
			Player.building = true;
			GameObject copy = CopyHierarchy(go, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					foreach (FieldInfo f in Fields(pair.Key.GetType()))
						f.SetValue(pair.Value, CopyValue(f.GetValue(pair.Key), map, 0));
			Player.building = wasBuilding;
			if (!wasBuilding && copy.activeInHierarchy) Player.Activate(copy);
			return map[original];
		}

		static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
			map[source] = copy;
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.SetActive(source.activeSelf);
			Transform t = copy.transform;
			if (parent != null) parent.children.Add(t);
			SetParentRaw(t, parent);
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			map[source.transform] = t;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component cc = copy.AddComponent(c.GetType());
				if (c is Behaviour) ((Behaviour)cc).enabled = ((Behaviour)c).enabled;
				map[c] = cc;
				CopyEngineState(c, cc);
			}
			foreach (Transform child in source.transform.children.ToArray()) CopyHierarchy(child.gameObject, t, map);
			return copy;
		}

		static void SetParentRaw(Transform t, Transform parent)
		{
			typeof(Transform).GetField("parentTransform", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(t, parent);
		}

		// Engine components keep their state in non-public fields; copy those plainly.
		static void CopyEngineState(Component from, Component to)
		{
			if (from.GetType().Namespace != "UnityEngine") return;
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.Name != "owner") f.SetValue(to, f.FieldType.IsArray && f.GetValue(from) != null ? ((Array)f.GetValue(from)).Clone() : f.GetValue(from));
			// As in Unity, a copy starts at rest: the original's fall or push is not carried over.
			if (to is Rigidbody) ((Rigidbody)to).velocity = Vector3.zero;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) return null;
			if (value is Object)
			{
				Object mapped;
				return map.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			Type t = value.GetType();
			if (t.IsArray)
			{
				Array a = (Array)value, b = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return b;
			}
			if (value is IList && t.IsGenericType)
			{
				IList b = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) b.Add(CopyValue(item, map, depth + 1));
				return b;
			}
			if (IsDataClass(t) && depth < 8)
			{
				object b = Activator.CreateInstance(t, true);
				foreach (FieldInfo f in Fields(t)) f.SetValue(b, CopyValue(f.GetValue(value), map, depth + 1));
				return b;
			}
			return value;
		}
	}
}
