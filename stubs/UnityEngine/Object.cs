// Stand-in for the Unity 4 engine (UnityEngine): Object base class, fake-null, Destroy and Instantiate; headless, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId = 1;
		internal int _instanceId = _nextId++;
		internal bool _destroyed;
		string _name = "";

		public virtual string name { get { return _name; } set { _name = value ?? ""; } }

		public override string ToString() { return _destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		public override int GetHashCode() { return _instanceId; }

		public override bool Equals(object other)
		{
			if (other == null) return _destroyed;
			Object o = other as Object;
			return !(o is null) && Compare(this, o);
		}

		static bool Compare(Object a, Object b)
		{
			bool aNull = a is null || a._destroyed;
			bool bNull = b is null || b._destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object x, Object y) { return Compare(x, y); }
		public static bool operator !=(Object x, Object y) { return !Compare(x, y); }
		public static implicit operator bool(Object o) { return !Compare(o, null); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.QueueDestroy(obj, t); }
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		// There is one scene and no level loading: nothing to keep.
		public static void DontDestroyOnLoad(Object target) { }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.Objects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach (Component c in go._components.ToArray())
					if (type.IsInstanceOfType(c) && !c._destroyed) found.Add(c);
			}
			return found.ToArray();
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, true, position, rotation); }
	}

	// Deep copy of a hierarchy for Object.Instantiate.
	static class Cloner
	{
		static readonly HashSet<Type> EngineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (original is null || original._destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject root = original as GameObject ?? (original as Component)?.gameObject;
			if (root is null)
			{
				Object copy = (Object)MemberwiseCopy(original);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<(Component from, Component to)> pairs = new List<(Component, Component)>();
			GameObject newRoot = CopyObject(root, null, map, pairs);
			newRoot.name = root.name + "(Clone)";
			Transform t = newRoot.transform;
			t._localPosition = place ? position : root.transform.position;
			t._localRotation = place ? rotation : root.transform.rotation;
			t._localScale = root.transform.localScale;
			foreach (var p in pairs)
			{
				if (p.from is Behaviour b) ((Behaviour)p.to)._enabled = b._enabled;
				// Copies every declared instance field of each script class, private ones
				// included; Unity copies only serialized fields, so the others keep their
				// constructor values there.
				for (Type type = p.from.GetType(); type != null && !EngineBases.Contains(type); type = type.BaseType)
					foreach (FieldInfo f in type.GetFields(Fields)) CopyField(f, p.from, p.to, map);
			}
			Engine.RunActivation(newRoot, () => { }, true);
			return (Object)map[original];
		}

		static GameObject CopyObject(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			GameObject dst = new GameObject(src.name);
			dst._activeSelf = src._activeSelf;
			dst.tag = src.tag;
			map[src] = dst;
			map[src.transform] = dst.transform;
			if (parent != null)
			{
				dst.transform._parent = parent;
				parent._children.Add(dst.transform);
				dst.transform._localPosition = src.transform._localPosition;
				dst.transform._localRotation = src.transform._localRotation;
				dst.transform._localScale = src.transform._localScale;
			}
			foreach (Component c in src._components.ToArray())
			{
				if (c is Transform || c._destroyed) continue;
				Component n = Engine.CreateComponent(c.GetType());
				n._go = dst;
				dst._components.Add(n);
				map[c] = n;
				pairs.Add((c, n));
			}
			foreach (Transform child in src.transform._children.ToArray())
				CopyObject(child.gameObject, dst.transform, map, pairs);
			return dst;
		}

		// Delegates and collections other than arrays and List<T> (which Unity does not serialize) keep the copy's
		// own constructor-made value when it has one; everything else is copied by CopyValue.
		static void CopyField(FieldInfo f, object from, object to, Dictionary<object, object> map)
		{
			object value = f.GetValue(from);
			bool unserialized = typeof(Delegate).IsAssignableFrom(f.FieldType)
				|| (value is IEnumerable && !(value is Object) && !(value is string) && !(value is Array) && !(value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>)));
			if (unserialized && (f.GetValue(to) != null || value is Delegate)) return;
			f.SetValue(to, CopyValue(value, map));
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			if (value is Object uo) return map.TryGetValue(uo, out object m) ? m : value;
			Type t = value.GetType();
			if (t.IsValueType || value is string || value is Type) return value;
			if (map.TryGetValue(value, out object done)) return done;
			if (value is Array arr)
			{
				if (arr.Rank != 1) return arr.Clone();
				Array na = Array.CreateInstance(t.GetElementType(), arr.Length);
				map[value] = na;
				for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)value;
				IList nl = (IList)Activator.CreateInstance(t, src.Count);
				map[value] = nl;
				foreach (object o in src) nl.Add(CopyValue(o, map));
				return nl;
			}
			// Objects reached twice share one copy here; Unity 4 serializes such classes inline,
			// so each reference gets its own copy.
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System") && !typeof(Delegate).IsAssignableFrom(t))
			{
				object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				map[value] = copy;
				for (Type type = t; type != null && type != typeof(object); type = type.BaseType)
					foreach (FieldInfo f in type.GetFields(Fields)) CopyField(f, value, copy, map);
				return copy;
			}
			return value;
		}

		static readonly MethodInfo Memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static object MemberwiseCopy(object o)
		{
			Object copy = (Object)Memberwise.Invoke(o, null);
			copy._instanceId = new Object()._instanceId;
			return copy;
		}
	}
}
