// Stand-in for the Java.IO binding of Xamarin.Android (java.io).
using System.IO;

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		private readonly string _path;

		public File(string path) { _path = path; }
		/// <summary>
		/// GetFullPath also folds . and .. segments, which Java's getAbsolutePath leaves in place.
		/// </summary>
		public string AbsolutePath => Path.GetFullPath(_path);
		public bool Exists() => System.IO.File.Exists(_path) || Directory.Exists(_path);
	}

	public class IOException : Java.Lang.Exception
	{
		public IOException(string message) : base(message) { }
	}

	public abstract class Reader : Java.Lang.Object
	{
		internal TextReader Inner;
	}

	public class InputStreamReader : Reader
	{
		public InputStreamReader(Stream stream) { Inner = new StreamReader(stream); }
	}

	public class BufferedReader : Reader
	{
		public BufferedReader(Reader reader) { Inner = reader.Inner; }
		public string ReadLine() => Inner.ReadLine();
	}
}
