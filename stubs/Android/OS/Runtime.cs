// Stand-in for Android.Runtime of Xamarin.Android.
using System;

namespace Android.Runtime
{
	public enum JniHandleOwnership { DoNotTransfer = 0 }

	// The stand-in finds the app and its Resource class by it.
	[AttributeUsage(AttributeTargets.Assembly)]
	public sealed class ResourceDesignerAttribute : Attribute
	{
		public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
		public string FullName { get; private set; }
		public bool IsApplication { get; set; }
	}
}
