// A plain stand-in for the Unity engine: Resources.Load reads a prefab data file
// (Resources/<path>.json beside the program) and builds it as an asset that is not in the scene.
// A prefab is {"name", "active", "layer", "tag", "position", "components": [{"type", "enabled",
// "fields": {...}}], "children": [...]}; a field that holds a component or object names it by
// its path below the prefab's root ("" for the root, "Child/Grandchild" otherwise).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// A second entry of a component type already on the object reuses that component here, whereas
	/// a Unity prefab can hold several components of one type.
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

		public static Object Load(string path, Type type)
		{
			GameObject root;
			if (!loaded.TryGetValue(path, out root) || root.destroyed)
			{
				string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
				if (!File.Exists(file)) return null;
				JsonElement data = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
				List<KeyValuePair<Component, JsonElement>> fields = new List<KeyValuePair<Component, JsonElement>>();
				bool wasBuilding = Player.building;
				Player.building = true;
				root = Build(data, null, fields);
				root.asset = true;
				root.keepOnLoad = true;
				foreach (KeyValuePair<Component, JsonElement> pair in fields)
					foreach (JsonProperty p in pair.Value.EnumerateObject())
					{
						FieldInfo f = pair.Key.GetType().GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
						f.SetValue(pair.Key, Convert(p.Value, f.FieldType, root.transform));
					}
				Player.building = wasBuilding;
				loaded[path] = root;
			}
			if (type == typeof(GameObject)) return root;
			return type.IsInstanceOfType(root) ? root : root.GetComponent(type);
		}

		static GameObject Build(JsonElement data, Transform parent, List<KeyValuePair<Component, JsonElement>> fields)
		{
			JsonElement e;
			GameObject go = new GameObject(data.TryGetProperty("name", out e) ? e.GetString() : "GameObject");
			if (parent != null) go.transform.parent = parent;
			if (data.TryGetProperty("layer", out e)) go.layer = e.GetInt32();
			if (data.TryGetProperty("tag", out e)) go.tag = e.GetString();
			if (data.TryGetProperty("position", out e)) go.transform.localPosition = (Vector3)Convert(e, typeof(Vector3), null);
			if (data.TryGetProperty("components", out e))
				foreach (JsonElement c in e.EnumerateArray())
				{
					Type type = FindType(c.GetProperty("type").GetString());
					// Any "enabled" and "fields" values of the repeated entry then apply to the
					// same component.
					Component component = go.GetComponent(type) ?? go.AddComponent(type);
					JsonElement value;
					if (c.TryGetProperty("enabled", out value) && component is Behaviour) ((Behaviour)component).enabled = value.GetBoolean();
					if (c.TryGetProperty("fields", out value)) fields.Add(new KeyValuePair<Component, JsonElement>(component, value));
				}
			if (data.TryGetProperty("children", out e))
				foreach (JsonElement child in e.EnumerateArray()) Build(child, go.transform, fields);
			if (data.TryGetProperty("active", out e)) go.SetActive(e.GetBoolean());
			return go;
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null) return t;
			}
			throw new ArgumentException("No class " + name);
		}

		static object Convert(JsonElement v, Type t, Transform root)
		{
			if (v.ValueKind == JsonValueKind.Null) return null;
			if (typeof(Object).IsAssignableFrom(t))
			{
				Transform found = root;
				foreach (string part in v.GetString().Split('/', StringSplitOptions.RemoveEmptyEntries))
				{
					Transform next = null;
					foreach (Transform child in found.children) if (child.name == part) { next = child; break; }
					found = next;
				}
				return t == typeof(GameObject) ? (object)found.gameObject : found.gameObject.GetComponent(t);
			}
			if (t.IsArray)
			{
				Array a = Array.CreateInstance(t.GetElementType(), v.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in v.EnumerateArray()) a.SetValue(Convert(item, t.GetElementType(), root), i++);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (JsonElement item in v.EnumerateArray()) list.Add(Convert(item, t.GetGenericArguments()[0], root));
				return list;
			}
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt32());
			if (t == typeof(Vector3) || t == typeof(Vector2) || t == typeof(Color) || t == typeof(Rect))
			{
				List<float> n = new List<float>();
				foreach (JsonElement item in v.EnumerateArray()) n.Add(item.GetSingle());
				if (t == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
				if (t == typeof(Vector2)) return new Vector2(n[0], n[1]);
				if (t == typeof(Color)) return new Color(n[0], n[1], n[2], n.Count > 3 ? n[3] : 1f);
				return new Rect(n[0], n[1], n[2], n[3]);
			}
			if (v.ValueKind == JsonValueKind.Object)
			{
				object o = Activator.CreateInstance(t, true);
				foreach (JsonProperty p in v.EnumerateObject())
				{
					FieldInfo f = t.GetField(p.Name);
					f.SetValue(o, Convert(p.Value, f.FieldType, root));
				}
				return o;
			}
			return v.Deserialize(t);
		}
	}
}
