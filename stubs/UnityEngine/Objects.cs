// Stand-in for the Unity engine (not rebuilt): objects, game objects, components, transforms and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		/// <summary>
		/// The original is cast to GameObject, so cloning a component fails here, while Unity
		/// clones its game object and returns the component's copy.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, position, rotation); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.QueueDestroy(obj, Time.time + t); }
		/// <summary>
		/// Does nothing here; in Unity it keeps the object alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) { }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		readonly bool prefab;
		string objectTag = "Untagged";

		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool prefab)
		{
			this.name = name;
			this.prefab = prefab;
			transform = new Transform();
			transform.go = this;
			components.Add(transform);
			if (!prefab) Engine.AddObject(this);
		}

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public string tag { get { return objectTag; } set { objectTag = value; } }
		public int layer;
		internal bool live { get { return !prefab && !destroyed; } }

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (live && Engine.Started) Engine.Awake(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string typeName)
		{
			foreach (Component c in components)
				for (Type t = c.GetType(); t != null && !c.destroyed; t = t.BaseType)
					if (t.Name == typeName) return c;
			return null;
		}
		public Component[] GetComponentsInChildren(Type type)
		{
			var found = new List<Component>();
			Collect(transform, type, found);
			return found.ToArray();
		}
		static void Collect(Transform t, Type type, List<Component> found)
		{
			found.AddRange(t.go.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)));
			foreach (Transform child in t.children) Collect(child, type, found);
		}

		/// <summary>
		/// Any tag is searched here, so a tag that is not defined gives null or an empty array,
		/// while Unity throws for it.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.Objects.FirstOrDefault(o => o.tag == tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Objects.Where(o => o.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		/// <summary>
		/// Only the getter is overridden, so a name assigned to a component is not read back; Unity
		/// renames the game object instead.
		/// </summary>
		public override string name { get { return go.name; } }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return go.GetComponentsInChildren(type); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here: changing it calls no OnEnable or OnDisable, as Unity's enabled
		/// property does.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}

	public class Transform : Component
	{
		Vector3 localPos = Vector3.zero, scale = Vector3.one;
		Quaternion localRot = Quaternion.identity;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }

		public Vector3 lossyScale { get { return parentTransform == null ? scale : Vector3.Scale(parentTransform.lossyScale, scale); } }
		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPos); }
			set
			{
				if (parentTransform == null) localPos = value;
				else localPos = Vector3.Scale(Inverse(parentTransform.lossyScale), Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position));
			}
		}
		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

		// Setting the parent keeps the world position, rotation and scale.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
				scale = value == null ? s : Vector3.Scale(s, Inverse(value.lossyScale));
			}
		}
		internal void Attach(Transform p) { parentTransform = p; p.children.Add(this); }
		internal void Detach() { if (parentTransform != null) parentTransform.children.Remove(this); parentTransform = null; }

		public Transform root { get { Transform t = this; while (t.parentTransform != null) t = t.parentTransform; return t; } }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		static Vector3 Inverse(Vector3 s) { return new Vector3(1 / s.x, 1 / s.y, 1 / s.z); }
	}

	// Instantiate: copies a hierarchy with new components whose serialized fields are copied, references into the hierarchy remapped.
	static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
		{
			var source = (GameObject)original;
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyTree(source, null, map, pairs);
			root.name = source.name + "(Clone)";
			root.transform.localPosition = position;
			root.transform.localRotation = rotation;
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			foreach (var p in pairs) Engine.Awake(p.Value);
			return root;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var copy = new GameObject(src.name, false) { tag = src.tag, layer = src.layer };
			Transform t = copy.transform;
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			if (parent != null) t.Attach(parent);
			map[src] = copy;
			map[src.transform] = t;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = copy;
				copy.components.Add(n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in src.transform.children.ToList()) CopyTree(child.gameObject, t, map, pairs);
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
				f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
			if (value is Array a)
			{
				// Only arrays get a copy; a List or other object held in a field is shared by
				// original and clone, whereas Unity's serialization gives the clone its own copy.
				var copy = (Array)a.Clone();
				if (copy.Rank == 1 && !copy.GetType().GetElementType().IsValueType)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			return value;
		}

		static FieldInfo[] SerializedFields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] fields)) return fields;
			var list = new List<FieldInfo>();
			// Fields of any type are taken, including ones Unity cannot serialize, which in Unity
			// keep their initial values in the clone.
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
						list.Add(f);
			return fieldCache[type] = list.ToArray();
		}
	}
}
