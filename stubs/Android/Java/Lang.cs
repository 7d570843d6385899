// Stand-in for the Java.Lang binding of Xamarin.Android (java.lang).
using System;
using System.Globalization;

namespace Java.Lang
{
	public class Object
	{
		public Object() { }
		public Class Class => Class.FromType(GetType());
		public static implicit operator Object(int value) => new Boxed(value);
		public static implicit operator Object(bool value) => new Boxed(value);
		public static explicit operator int(Object value) => (int)((Boxed)value).Value;
	}

	// java.lang.Integer and the like.
	internal sealed class Boxed : Object
	{
		internal readonly object Value;

		internal Boxed(object value) { Value = value; }
		public override string ToString() => Convert.ToString(Value, CultureInfo.InvariantCulture);
	}

	public interface ICharSequence { }

	public sealed class String : Object, ICharSequence
	{
		private readonly string _value;

		public String(string value) { _value = value; }
		public override string ToString() => _value;
		public override bool Equals(object obj) => obj is String && ((String)obj)._value == _value;
		public override int GetHashCode() => _value == null ? 0 : _value.GetHashCode();
	}

	public sealed class Class : Object
	{
		internal readonly Type Type;

		private Class(Type type) { Type = type; }
		public static Class FromType(Type type) => new Class(type);
		// Xamarin's Java name: lower-cased namespace.
		public string Name => (Type.Namespace ?? "").ToLowerInvariant() + "." + Type.Name;
	}

	public sealed class Runtime : Object
	{
		private static readonly Runtime Instance = new Runtime();

		public static Runtime GetRuntime() => Instance;
		/// <summary>
		/// This is a fixed 256 MiB; Android reports the heap limit of the running process.
		/// </summary>
		public long MaxMemory() => 256L * 1024 * 1024;

		// The device has no programs to run.
		public Process Exec(string[] progArray) => throw new Java.IO.IOException("Cannot run program \"" + progArray[0] + "\": error=2, No such file or directory");
	}

	public sealed class Process : Object
	{
		public System.IO.Stream InputStream => System.IO.Stream.Null;
	}

	public class Exception : System.Exception
	{
		public Exception(string message) : base(message) { }
	}

	public class RuntimeException : Exception
	{
		public RuntimeException(string message) : base(message) { }
	}
}
