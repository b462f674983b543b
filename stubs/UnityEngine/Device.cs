// Stand-in for UnityEngine's device access (AndroidJavaClass/Object, AndroidJNI, AndroidInput,
// Handheld, iPhoneSettings, SystemInfo). There is no Android device here: making an AndroidJava*
// object throws, as it does off Android; AndroidJNI attaches nothing; the others hold values and
// do nothing (see README, stubs/UnityEngine).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal static Exception NoAndroid() { return new Exception("AndroidJavaObject: there is no Android Java VM on this platform"); }

		internal AndroidJavaObject() { throw NoAndroid(); }

		public void Call(string methodName, params object[] args) { throw NoAndroid(); }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { throw NoAndroid(); }
		public FieldType Get<FieldType>(string fieldName) { throw NoAndroid(); }
		public FieldType GetStatic<FieldType>(string fieldName) { throw NoAndroid(); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread() { return 0; }
	}

	public static class AndroidInput
	{
		public static bool secondaryTouchEnabled { get { return false; } }
		public static int touchCountSecondary { get { return 0; } }
		public static Touch GetSecondaryTouch(int index) { throw new ArgumentOutOfRangeException("index"); }
	}

	public static class Handheld
	{
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	public static class iPhoneSettings
	{
		public static bool screenCanDarken = true;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return Environment.MachineName; } }
	}
}
