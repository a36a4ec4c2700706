// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject): there is no device or
// Java side here. Every call is recorded in AndroidJavaObject.Calls as "ClassName.Method(arg1,arg2)"
// and returns default(T); a call asking for an AndroidJavaObject gets a new recording object named
// "<caller>.<method>", so chains such as Camera.open(0).getParameters() run through.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public static readonly List<string> Calls = new List<string>();

		private readonly string _name;

		protected AndroidJavaObject(string name) { _name = name; }

		public override string ToString() => _name;

		private T Record<T>(string method, object[] args)
		{
			Calls.Add(_name + "." + method + "(" + string.Join(",", args.Select(a => a?.ToString() ?? "null")) + ")");
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(_name + "." + method) : default(T);
		}

		public void Call(string methodName, params object[] args) => Record<object>(methodName, args);
		public T Call<T>(string methodName, params object[] args) => Record<T>(methodName, args);
		public void CallStatic(string methodName, params object[] args) => Record<object>(methodName, args);
		public T CallStatic<T>(string methodName, params object[] args) => Record<T>(methodName, args);
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
