// Stand-in for Unity's engine: Object (names, destruction, Instantiate as a deep copy of a hierarchy) and the attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

// [Serializable] / [NonSerialized] are read as Unity reads them (the flags are marked obsolete for .NET's formatters only).
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
	public class Object
	{
		string m_Name = "";
		internal bool m_Destroyed;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		// A destroyed object compares equal to null, as in Unity.
		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			if (other == null)
				return m_Destroyed;
			Object o = other as Object;
			return !ReferenceEquals(o, null) && this == o;
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		/// <summary>Destroys the object at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj))
				Host.s_DestroyQueue.Add(obj);
		}

		/// <summary>Destroys the object at the end of the frame once that much game time has passed.</summary>
		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
				Host.s_DelayedDestroys.Add(new KeyValuePair<Object, double>(obj, Host.s_Ticks / 30.0 + t));
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj))
				return;
			if (obj is GameObject)
				Host.DestroyGameObject((GameObject)obj);
			else if (obj is Component)
				Host.DestroyComponent((Component)obj);
			else
				obj.m_Destroyed = true;
		}

		/// <summary>
		/// An empty body: Unity keeps the target alive across scene loads, while this stub ignores
		/// it.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}

		/// <summary>The first component of that type on an active scene object (or the first active scene object for GameObject).</summary>
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Host.s_Objects)
			{
				if (go.m_Destroyed || !go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					return go;
				foreach (Component c in go.m_Components)
				{
					if (type.IsInstanceOfType(c))
						return c;
				}
			}
			return null;
		}

		public static Object Instantiate(Object original)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject)
				return Clone((GameObject)original, null);
			if (original is Component)
			{
				Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
				Clone(((Component)original).gameObject, map);
				return map[original];
			}
			Object copy = (Object)original.MemberwiseClone();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// The copy gets Awake and OnEnable inside this call, before position and rotation are
			// set below, so those messages see the original's placement; in Unity the clone
			// already has them when Awake runs.
			Object copy = Instantiate(original);
			Transform t = copy is GameObject ? ((GameObject)copy).transform : copy is Component ? ((Component)copy).transform : null;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return copy;
		}

		// ---- the deep copy ----

		// Copies the hierarchy as a scene object, then sends Awake/OnEnable to its active components.
		static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
		{
			if (map == null)
				map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component[]> pairs = new List<Component[]>();
			List<GameObject> objects = new List<GameObject>();
			GameObject root = CopyObject(original, null, map, pairs, objects);
			root.name = original.name + "(Clone)";
			foreach (Component[] pair in pairs)
				CopyFields(pair[0], pair[1], pair[0].GetType(), map, 0);
			foreach (GameObject go in objects)
			{
				go.m_Asset = false;
				Host.s_Objects.Add(go);
				foreach (Component c in go.m_Components)
					Host.AddToScene(c);
			}
			if (root.activeSelf)
				Host.Activate(root);
			return root;
		}

		static GameObject CopyObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component[]> pairs, List<GameObject> objects)
		{
			GameObject dst = new GameObject(src.name, true);
			objects.Add(dst);
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.tag = src.tag;
			dst.layer = src.layer;
			Transform st = src.transform, dt = dst.transform;
			dt.SetParentRaw(parent);
			dt.localPosition = st.localPosition;
			dt.localRotation = st.localRotation;
			dt.localScale = st.localScale;
			map[src] = dst;
			map[st] = dt;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform)
					continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_GameObject = dst;
				dst.m_Components.Add(nc);
				map[c] = nc;
				pairs.Add(new Component[] { c, nc });
			}
			for (int i = 0; i < st.childCount; i++)
				CopyObject(st.GetChild(i).gameObject, dt, map, pairs, objects);
			return dst;
		}

		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		// The fields Unity would serialize: public or [SerializeField], not static, readonly or [NonSerialized], through base classes.
		static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] result;
			if (s_Fields.TryGetValue(type, out result))
				return result;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType))
						continue;
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
						list.Add(f);
				}
			}
			result = list.ToArray();
			s_Fields[type] = result;
			return result;
		}

		static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(type))
			{
				object value;
				if (CopyValue(f.GetValue(src), f.FieldType, map, depth, out value))
					f.SetValue(dst, value);
			}
		}

		// False when Unity would not serialize a value of that type (the copy keeps its own initial value).
		static bool CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = value;
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal))
				return true;
			if (typeof(Object).IsAssignableFrom(type))
			{
				Object copy;
				if (value != null && map.TryGetValue((Object)value, out copy))
					result = copy;
				return true;
			}
			// Any non-generic struct is copied whole, [Serializable] or not; Unity serializes
			// custom structs only when they carry that attribute.
			if (type.IsValueType)
				return !type.IsGenericType;
			if (depth > 10)
				return false;
			if (type.IsArray)
			{
				Type et = type.GetElementType();
				if (type.GetArrayRank() != 1 || value == null)
					return type.GetArrayRank() == 1;
				Array a = (Array)value, b = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e;
					if (!CopyValue(a.GetValue(i), et, map, depth + 1, out e))
						return false;
					b.SetValue(e, i);
				}
				result = b;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				if (value == null)
					return true;
				Type et = type.GetGenericArguments()[0];
				IList a = (IList)value, b = (IList)Activator.CreateInstance(type);
				foreach (object item in a)
				{
					object e;
					if (!CopyValue(item, et, map, depth + 1, out e))
						return false;
					b.Add(e);
				}
				result = b;
				return true;
			}
			if (type.IsClass && type != typeof(object) && !type.IsAbstract && !type.IsGenericType && (type.Attributes & TypeAttributes.Serializable) != 0)
			{
				// A null field stays null; Unity gives the clone a new instance of the declared
				// type instead, and an empty list or array for the null cases above.
				if (value == null)
					return true;
				// The copy takes the value's runtime type, while Unity serializes by the declared
				// field type, so a subclass instance comes back as the base class.
				Type vt = value.GetType();
				object copy = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(vt, true)
					: RuntimeHelpers.GetUninitializedObject(vt);
				CopyFields(value, copy, vt, map, depth + 1);
				result = copy;
				return true;
			}
			return false;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
