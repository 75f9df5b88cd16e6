// Stand-in for UnityEngine.JsonUtility (Unity engine): JSON of public and [SerializeField] fields like Unity, through Newtonsoft.Json.
// A field referring to a UnityEngine.Object reads a Resources path (or "./Child/Path" inside the prefab being built) and writes {"instanceID":N}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Type[] s_Core = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };
		[ThreadStatic] internal static GameObject s_PrefabRoot;

		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType, true);
		}
		// Unity serializes primitives, enums, strings, UnityEngine.Object references, [Serializable] structs and classes, and arrays or Lists of those.
		static bool IsSerializable(Type t, bool allowList)
		{
			if (allowList && t.IsArray && t.GetArrayRank() == 1) return IsSerializable(t.GetElementType(), false);
			if (allowList && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0], false);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Object).IsAssignableFrom(t)) return true;
			return t != typeof(object) && !t.IsAbstract && !t.IsArray && !typeof(Delegate).IsAssignableFrom(t) && (!t.IsGenericType || !typeof(IEnumerable).IsAssignableFrom(t))
				&& (t.IsDefined(typeof(SerializableAttribute), false) || t.IsValueType && t.Assembly == typeof(Object).Assembly);
		}
		internal static FieldInfo[] SerializedFields(Type type)
		{
			if (s_Fields.TryGetValue(type, out FieldInfo[] fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && !s_Core.Contains(t); t = t.BaseType)
				list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(IsSerialized));
			return s_Fields[type] = list.ToArray();
		}

		sealed class Resolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType) { return SerializedFields(objectType).Cast<MemberInfo>().ToList(); }
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				Type t = p.PropertyType;
				// A null field of a [Serializable] class type is written as null by Newtonsoft
				// here, while Unity writes it as an object holding default values.
				Type item = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
				if (t == typeof(string)) p.ValueProvider = new EmptyForNull(p.ValueProvider);
				else if (typeof(Object).IsAssignableFrom(t)) p.Converter = s_Ref;
				else if (item != null && typeof(Object).IsAssignableFrom(item)) p.ItemConverter = s_Ref;
				return p;
			}
			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				JsonObjectContract c = base.CreateObjectContract(objectType);
				if (!objectType.IsAbstract && c.DefaultCreator == null && !objectType.IsValueType) c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
				if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
				{
					c.OnSerializingCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
					c.OnDeserializedCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
				}
				return c;
			}
		}
		// Unity writes a null string field as ""
		sealed class EmptyForNull : IValueProvider
		{
			readonly IValueProvider m_Inner;
			public EmptyForNull(IValueProvider inner) { m_Inner = inner; }
			public object GetValue(object target) { return m_Inner.GetValue(target) ?? ""; }
			public void SetValue(object target, object value) { m_Inner.SetValue(target, value); }
		}
		sealed class RefConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }
			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				writer.WriteStartObject(); writer.WritePropertyName("instanceID"); writer.WriteValue(value is Object o && o ? o.GetInstanceID() : 0); writer.WriteEndObject();
			}
			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				JToken token = JToken.Load(reader);
				string path = token.Type == JTokenType.String ? (string)token : null;
				if (string.IsNullOrEmpty(path)) return null;
				if (!path.StartsWith("./") || s_PrefabRoot == null) return Resources.Load(path, objectType);
				Transform t = path.Length == 2 ? s_PrefabRoot.transform : s_PrefabRoot.transform.Find(path.Substring(2));
				if (t == null) return null;
				return objectType.IsAssignableFrom(typeof(GameObject)) ? t.gameObject : (object)t.GetComponent(objectType);
			}
		}
		static readonly RefConverter s_Ref = new RefConverter();
		internal static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
		{
			ContractResolver = new Resolver(), ObjectCreationHandling = ObjectCreationHandling.Replace, ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			MissingMemberHandling = MissingMemberHandling.Ignore, ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
		};

		public static string ToJson(object obj) { return ToJson(obj, false); }
		/// <summary>
		/// Newtonsoft writes a top-level array or primitive as plain JSON here, while Unity's
		/// JsonUtility supports only objects at the top level.
		/// </summary>
		public static string ToJson(object obj, bool prettyPrint) { return obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings); }
		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		/// <summary>
		/// Unity refuses MonoBehaviour and ScriptableObject types here with an ArgumentException,
		/// but this stub creates a new instance of them like any other class.
		/// </summary>
		public static object FromJson(string json, Type type) { return JsonConvert.DeserializeObject(json, type, s_Settings); }
		public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings); }
		internal static void Populate(JToken fields, object target) { if (fields != null) JsonSerializer.Create(s_Settings).Populate(fields.CreateReader(), target); }
	}
}
