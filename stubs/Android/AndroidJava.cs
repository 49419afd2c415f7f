// Stand-in for the Android device as Unity reaches it: AndroidJavaClass and AndroidJavaObject print each
// call (class, method, arguments). The class com.bazaar.purchase.BuyActivity is the Bazaar billing stand-in.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;

		public AndroidJavaObject(string className) { this.className = className; }

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
		{
			return (T)new AndroidJavaObject(className + "." + fieldName);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Console.WriteLine("device: " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
			if (className == BazaarBuyActivity.className)
				BazaarBuyActivity.Call(methodName, args);
		}
	}

	// Stand-in for Bazaar's purchase activity: no purchase can be paid here, so every one answers unpaid,
	// as the Java side does with UnitySendMessage("AndroidBridge", "PurhcaseFailed", ...) on a later frame.
	static class BazaarBuyActivity
	{
		internal const string className = "com.bazaar.purchase.BuyActivity";

		internal static void Call(string methodName, object[] args)
		{
			string sku = args.Length > 0 ? Convert.ToString(args[0]) : string.Empty;
			Engine.Post(() => GameObject.Find("AndroidBridge").SendMessage("PurhcaseFailed", sku));
		}
	}
}
