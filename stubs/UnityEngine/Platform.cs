// Stand-in for Unity's Android bridge and crash reporting: calls are only recorded.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		// Each static call or read, as "Class.member".
		public static readonly List<string> calls = new List<string>();
		protected readonly string className;
		public AndroidJavaObject(string className) { this.className = className; }
		/// <summary>
		/// This always returns default here, while Unity reads the Java class's static field.
		/// </summary>
		public T GetStatic<T>(string fieldName) { calls.Add(className + "." + fieldName); return default; }
		public void CallStatic(string methodName, params object[] args) { calls.Add(className + "." + methodName); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.CrashLog
{
	public static class CrashReporting
	{
		public static bool initialized { get; private set; }
		public static string appID { get; private set; }
		public static void Init(string appID, string version = "", string id = "") { initialized = true; CrashReporting.appID = appID; }
	}
}
