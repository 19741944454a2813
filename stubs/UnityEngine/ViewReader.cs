// Stand-in for Unity's prefab assets: reads a view file (Resources/<path>.view) into a prefab GameObject.
//
// Syntax (indentation is by two spaces; tabs are not allowed):
//   # comment                       a line whose first non-blank char is '#'; blank lines are ignored
//   Name | layer=5 tag=T inactive   an object; after " | " optional: inactive, tag=T, layer=N.
//                                   The first line is the root; a child is indented 2 more than its parent.
//     +TypeName                     a component of the object above, indented 2 more than it
//                                   (short name, or namespaced like BallGame.BallObjectStruct;
//                                   +Transform gives the object's own transform)
//       field = value               a field (any access level, through base classes) or else a
//                                   settable property, indented 2 more than its component
// Values:
//   null, true, false, numbers, enum names (Flip.Nothing or Nothing), "text" (escapes \" \\ \n)
//   (x, y) (x, y, z) (x, y, z, w)   Vector2, Vector3, Color (r, g, b, a), Rect, Quaternion by the field's type
//   &path  &path:TypeName           an object of this view by names from the root joined by '/', &. is the
//                                   root: the GameObject, its Transform or its component of the field's
//                                   type; :TypeName picks that component
//   @path                           a Resources asset (Resources.Load); a prefab becomes its component of
//                                   the field's type, or its AudioSource's clip for an AudioClip field
//   [v1, v2, ...]                   an array or List<T>
//   {name = value, ...}             a new instance of the field's type; TypeName{...} for a given type
// Objects and components are built first, then fields are set, so references may point further down.
// Errors name the view file and line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	internal sealed class ViewReader
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly Dictionary<string, List<Type>> s_Types = new Dictionary<string, List<Type>>();
		static readonly HashSet<Assembly> s_Scanned = new HashSet<Assembly>();

		readonly string m_File;
		readonly Dictionary<string, GameObject> m_Objects = new Dictionary<string, GameObject>();
		readonly List<(int line, object target, string text)> m_Fields = new List<(int, object, string)>();
		GameObject m_Root;
		int m_Line;
		string m_Text;
		int m_Pos;

		ViewReader(string file)
		{
			m_File = file;
		}

		/// <summary>Reads a view file into an asset GameObject (outside the scene).</summary>
		public static GameObject Read(string file)
		{
			ViewReader reader = new ViewReader(file);
			reader.Build(File.ReadAllLines(file));
			reader.SetFields();
			return reader.m_Root;
		}

		Exception Error(string message, Exception inner = null)
		{
			return new InvalidDataException("view " + m_File + " line " + m_Line + ": " + message, inner);
		}

		// Pass 1: objects and components; field lines are kept for pass 2.
		void Build(string[] lines)
		{
			List<(int indent, GameObject go, string path)> stack = new List<(int, GameObject, string)>();
			object component = null;
			int componentIndent = -1;
			for (int i = 0; i < lines.Length; i++)
			{
				m_Line = i + 1;
				string line = lines[i].TrimEnd();
				string text = line.Trim();
				if (text.Length == 0 || text[0] == '#')
					continue;
				int indent = line.Length - line.TrimStart().Length;
				if (line.Substring(0, indent).Trim(' ').Length > 0 || indent % 2 != 0)
					throw Error("indent by 2 spaces (no tabs)");
				if (component != null && indent == componentIndent + 2)
				{
					if (text.IndexOf('=') <= 0)
						throw Error("expected 'field = value'");
					m_Fields.Add((m_Line, component, text));
					continue;
				}
				// A line belongs to the last object indented 2 less.
				while (stack.Count > 0 && stack[stack.Count - 1].indent > indent - 2)
					stack.RemoveAt(stack.Count - 1);
				bool under = stack.Count > 0 && stack[stack.Count - 1].indent == indent - 2;
				if (text[0] == '+')
				{
					if (!under)
						throw Error("a component must be indented 2 more than its object");
					GameObject owner = stack[stack.Count - 1].go;
					Type type = FindType(text.Substring(1).Trim(), typeof(Component));
					component = type == typeof(Transform) ? owner.transform : (object)owner.AddComponent(type);
					componentIndent = indent;
					continue;
				}
				component = null;
				if (!under && (indent != 0 || m_Root != null))
					throw Error(indent == 0 ? "a second root object" : "an object must be indented 2 more than its parent");
				GameObject go = ReadObject(text);
				string path = "";
				if (!under)
					m_Root = go;
				else
				{
					(int _, GameObject parent, string parentPath) = stack[stack.Count - 1];
					go.transform.parent = parent.transform;
					path = parentPath.Length == 0 ? go.name : parentPath + "/" + go.name;
					m_Objects.TryAdd(path, go);
				}
				stack.Add((indent, go, path));
			}
			if (m_Root == null)
				throw Error("no root object");
		}

		GameObject ReadObject(string text)
		{
			int bar = text.IndexOf(" | ", StringComparison.Ordinal);
			GameObject go = new GameObject((bar < 0 ? text : text.Substring(0, bar)).Trim(), true);
			if (bar < 0)
				return go;
			foreach (string attribute in text.Substring(bar + 3).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int layer;
				if (attribute == "inactive")
					go.SetActive(false);
				else if (attribute.StartsWith("tag=", StringComparison.Ordinal))
					go.tag = attribute.Substring(4);
				else if (attribute.StartsWith("layer=", StringComparison.Ordinal) && int.TryParse(attribute.Substring(6), NumberStyles.Integer, CultureInfo.InvariantCulture, out layer))
					go.layer = layer;
				else
					throw Error("unknown object attribute '" + attribute + "'");
			}
			return go;
		}

		// Pass 2: field values, now that every object of the view exists.
		void SetFields()
		{
			foreach ((int line, object target, string text) in m_Fields)
			{
				m_Line = line;
				int eq = text.IndexOf('=');
				try
				{
					m_Text = text.Substring(eq + 1);
					m_Pos = 0;
					SetMember(target, text.Substring(0, eq).Trim(), true);
					SkipSpaces();
					if (m_Pos < m_Text.Length)
						throw Error("unexpected text after the value: " + m_Text.Substring(m_Pos));
				}
				catch (Exception e) when (!(e is InvalidDataException))
				{
					throw Error((e.InnerException ?? e).Message, e);
				}
			}
		}

		// Sets the field or else settable property `name` (the nearest in the class chain) to the value
		// parsed at m_Pos, or to the given value when parse is false.
		void SetMember(object target, string name, bool parse, object value = null)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo field = t.GetField(name, Members);
				PropertyInfo property = field == null ? t.GetProperty(name, Members) : null;
				if (field == null && (property == null || !property.CanWrite || property.GetIndexParameters().Length > 0))
					continue;
				Type type = field != null ? field.FieldType : property.PropertyType;
				value = parse ? ParseValue(type) : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
				if (field != null)
					field.SetValue(target, value);
				else
					property.SetValue(target, value);
				return;
			}
			throw Error(target.GetType().Name + " has no field or settable property '" + name + "'");
		}

		void SkipSpaces()
		{
			while (m_Pos < m_Text.Length && char.IsWhiteSpace(m_Text[m_Pos]))
				m_Pos++;
		}

		void Expect(char c)
		{
			SkipSpaces();
			if (m_Pos >= m_Text.Length || m_Text[m_Pos] != c)
				throw Error("expected '" + c + "' at column " + m_Pos + " of the value");
			m_Pos++;
		}

		// A bare word, path or number: up to ',', ']' or '}'.
		string ReadToken()
		{
			int start = m_Pos;
			while (m_Pos < m_Text.Length && m_Text[m_Pos] != ',' && m_Text[m_Pos] != ']' && m_Text[m_Pos] != '}')
				m_Pos++;
			return m_Text.Substring(start, m_Pos - start).Trim();
		}

		object ParseValue(Type type)
		{
			SkipSpaces();
			if (m_Pos >= m_Text.Length)
				throw Error("missing value");
			char c = m_Text[m_Pos];
			if (c == '"')
			{
				string s = ReadString();
				if (type != typeof(string) && type != typeof(object))
					throw Error("a text value for a " + type.Name);
				return s;
			}
			if (c == '(')
				return MakeTuple(type);
			if (c == '[')
				return ParseList(type);
			if (c == '{')
				return ParseInstance(type);
			if (c == '&' || c == '@')
			{
				m_Pos++;
				string path = ReadToken();
				return c == '&' ? Reference(path, type) : Asset(path, type);
			}
			int start = m_Pos;
			while (m_Pos < m_Text.Length && (char.IsLetterOrDigit(m_Text[m_Pos]) || m_Text[m_Pos] == '_' || m_Text[m_Pos] == '.'))
				m_Pos++;
			string word = m_Text.Substring(start, m_Pos - start);
			SkipSpaces();
			if (word.Length > 0 && m_Pos < m_Text.Length && m_Text[m_Pos] == '{')
				return ParseInstance(FindType(word, type));
			m_Pos = start;
			return Scalar(ReadToken(), type);
		}

		object Scalar(string token, Type type)
		{
			if (token == "null")
			{
				if (type.IsValueType)
					throw Error("null for a " + type.Name);
				return null;
			}
			if (type == typeof(bool) && (token == "true" || token == "false"))
				return token == "true";
			if (type.IsEnum)
			{
				string member = token.Substring(token.LastIndexOf('.') + 1);
				if (Enum.IsDefined(type, member))
					return Enum.Parse(type, member);
				long number;
				if (long.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
					return Enum.ToObject(type, number);
				throw Error(type.Name + " has no member '" + member + "'");
			}
			TypeCode code = Type.GetTypeCode(type);
			double value;
			if (code >= TypeCode.SByte && code <= TypeCode.Decimal && double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out value)
				&& (code >= TypeCode.Single || value == Math.Floor(value)))
				return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			throw Error("bad value '" + token + "' for a " + type.Name);
		}

		string ReadString()
		{
			StringBuilder sb = new StringBuilder();
			m_Pos++;
			while (m_Pos < m_Text.Length && m_Text[m_Pos] != '"')
			{
				char c = m_Text[m_Pos++];
				if (c == '\\' && m_Pos < m_Text.Length)
				{
					char e = m_Text[m_Pos++];
					if (e == 'n')
						c = '\n';
					else if (e == '"' || e == '\\')
						c = e;
					else
						throw Error("unknown escape \\" + e);
				}
				sb.Append(c);
			}
			Expect('"');
			return sb.ToString();
		}

		// (x, y[, z[, w]]): a constructor taking that many floats, else the fields in order.
		object MakeTuple(Type type)
		{
			m_Pos++;
			List<object> values = new List<object>();
			while (true)
			{
				int start = m_Pos;
				while (m_Pos < m_Text.Length && m_Text[m_Pos] != ',' && m_Text[m_Pos] != ')')
					m_Pos++;
				double number;
				if (!double.TryParse(m_Text.Substring(start, m_Pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
					throw Error("bad number in (" + m_Text.Substring(start));
				values.Add((float)number);
				if (m_Pos >= m_Text.Length)
					throw Error("missing ')'");
				if (m_Text[m_Pos++] == ')')
					break;
			}
			if (!type.IsValueType)
				throw Error("a (...) value for a " + type.Name);
			foreach (ConstructorInfo ctor in type.GetConstructors())
			{
				ParameterInfo[] parameters = ctor.GetParameters();
				if (parameters.Length == values.Count && Array.TrueForAll(parameters, p => p.ParameterType == typeof(float)))
					return ctor.Invoke(values.ToArray());
			}
			string[] names = type == typeof(Color) ? new string[] { "r", "g", "b", "a" }
				: type == typeof(Rect) ? new string[] { "x", "y", "width", "height" } : new string[] { "x", "y", "z", "w" };
			if (values.Count > names.Length)
				throw Error("too many numbers for a " + type.Name);
			object box = Activator.CreateInstance(type);
			if (type == typeof(Color))
				SetMember(box, "a", false, 1f);
			for (int i = 0; i < values.Count; i++)
				SetMember(box, names[i], false, values[i]);
			return box;
		}

		object ParseList(Type type)
		{
			Type element = type.IsArray ? type.GetElementType()
				: type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
			if (element == null)
				throw Error("a [...] value for a " + type.Name);
			m_Pos++;
			List<object> items = new List<object>();
			SkipSpaces();
			if (m_Pos < m_Text.Length && m_Text[m_Pos] == ']')
				m_Pos++;
			else
			{
				while (true)
				{
					items.Add(ParseValue(element));
					SkipSpaces();
					if (m_Pos < m_Text.Length && m_Text[m_Pos] == ',')
					{
						m_Pos++;
						continue;
					}
					Expect(']');
					break;
				}
			}
			if (type.IsArray)
			{
				Array array = Array.CreateInstance(element, items.Count);
				for (int i = 0; i < items.Count; i++)
					array.SetValue(items[i], i);
				return array;
			}
			IList list = (IList)Activator.CreateInstance(type);
			foreach (object item in items)
				list.Add(item);
			return list;
		}

		object ParseInstance(Type type)
		{
			if (type.IsAbstract || type.IsInterface || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
				throw Error("cannot make a new " + type.Name + " with {...}");
			object instance;
			if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				instance = Activator.CreateInstance(type, true);
			else
				instance = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			Expect('{');
			SkipSpaces();
			if (m_Pos < m_Text.Length && m_Text[m_Pos] == '}')
			{
				m_Pos++;
				return instance;
			}
			while (true)
			{
				SkipSpaces();
				int start = m_Pos;
				while (m_Pos < m_Text.Length && (char.IsLetterOrDigit(m_Text[m_Pos]) || m_Text[m_Pos] == '_'))
					m_Pos++;
				string name = m_Text.Substring(start, m_Pos - start);
				if (name.Length == 0)
					throw Error("expected a field name in {...}");
				Expect('=');
				SetMember(instance, name, true);
				SkipSpaces();
				if (m_Pos < m_Text.Length && m_Text[m_Pos] == ',')
				{
					m_Pos++;
					continue;
				}
				Expect('}');
				return instance;
			}
		}

		object Reference(string token, Type type)
		{
			int colon = token.IndexOf(':');
			string path = (colon < 0 ? token : token.Substring(0, colon)).Trim();
			GameObject go;
			if (path == ".")
				go = m_Root;
			else if (!m_Objects.TryGetValue(path, out go))
				throw Error("no object '" + path + "' in the view");
			object value;
			if (colon >= 0)
			{
				string typeName = token.Substring(colon + 1).Trim();
				value = go.GetComponent(FindType(typeName, typeof(Component)));
				if (value == null || !type.IsInstanceOfType(value))
					throw Error("'" + path + "' has no " + typeName + " usable as a " + type.Name);
				return value;
			}
			value = Resources.Convert(go, type);
			if (value == null)
				throw Error("'" + path + "' has no " + type.Name);
			return value;
		}

		object Asset(string path, Type type)
		{
			Object asset = Resources.Load(path);
			if (ReferenceEquals(asset, null))
				throw Error("no resource '" + path + "'");
			object value = Resources.Convert(asset, type);
			if (value == null)
				throw Error("resource '" + path + "' is no " + type.Name);
			return value;
		}

		// A type by short or namespaced name, among the engine and the assemblies that use it.
		Type FindType(string name, Type baseType)
		{
			lock (s_Types)
			{
				List<Type> found;
				if (!s_Types.TryGetValue(name, out found))
				{
					Assembly engine = typeof(GameObject).Assembly;
					foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
					{
						if (!s_Scanned.Add(assembly) || (assembly != engine && !Array.Exists(assembly.GetReferencedAssemblies(), a => a.Name == engine.GetName().Name)))
							continue;
						Type[] types;
						try
						{
							types = assembly.GetTypes();
						}
						catch (ReflectionTypeLoadException e)
						{
							types = e.Types;
						}
						foreach (Type t in types)
						{
							if (t == null || t.Name.IndexOf('<') >= 0)
								continue;
							AddType(t.Name, t);
							if (t.FullName != t.Name)
								AddType(t.FullName.Replace('+', '.'), t);
						}
					}
					s_Types.TryGetValue(name, out found);
				}
				List<Type> matches = found == null ? new List<Type>() : found.FindAll(t => baseType.IsAssignableFrom(t));
				if (matches.Count == 0)
					throw Error("unknown type '" + name + "'" + (baseType != typeof(object) ? " (a " + baseType.Name + ")" : ""));
				if (matches.Count > 1)
					throw Error("ambiguous type '" + name + "': " + string.Join(", ", matches.ConvertAll(t => t.FullName)));
				return matches[0];
			}
		}

		static void AddType(string name, Type type)
		{
			List<Type> list;
			if (!s_Types.TryGetValue(name, out list))
				s_Types[name] = list = new List<Type>();
			list.Add(type);
		}
	}
}
