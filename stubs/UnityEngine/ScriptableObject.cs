// Stand-in for UnityEngine.ScriptableObject (Unity engine): data asset object; gets Awake/OnEnable when created.
using System;
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(string className) { Type t = EnginePlayer.FindType(className); return t == null ? null : CreateInstance(t); }
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			EnginePlayer.Message(so, "Awake");
			EnginePlayer.Message(so, "OnEnable");
			return so;
		}
	}
}
