// Stand-in for Android.Content.Res of Xamarin.Android: the app's Resources/ and Assets/ folders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Content.Res
{
	public class Resources : Java.Lang.Object
	{
		internal static readonly Resources Instance = new Resources();
		private static Dictionary<string, string> _values;

		public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
		public string GetString(int id) => Text(Name(id, "string"));
		public Color GetColor(int id) => Color.ParseColor(Value("color", Name(id, "color")));

		public Drawable GetDrawable(int id)
		{
			if ((DeviceHost.NameOf(id) ?? "").StartsWith("color/"))
				return new ColorDrawable(GetColor(id));
			var file = DeviceHost.FindFile("drawable", Name(id, "drawable")) ?? Missing(id);
			// A drawable that is not a PNG, such as an XML or JPEG one, gives an empty Drawable
			// here, where Android would inflate or decode it.
			if (!file.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
				return new Drawable();
			var bytes = File.ReadAllBytes(file);
			return new BitmapDrawable(this, BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length));
		}

		// DeviceHost.Settings first.
		private static string Text(string name)
		{
			string value;
			if (DeviceHost.Settings.TryGetValue(name, out value))
				return value;
			value = Value("string", name).Trim();
			if (value.Length > 1 && value[0] == '"' && value[value.Length - 1] == '"')
				value = value.Substring(1, value.Length - 2);
			return value.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");
		}

		// A values/*.xml entry, @kind/name references followed.
		internal static string Value(string kind, string name)
		{
			if (_values == null)
			{
				var folder = Path.Combine(DeviceHost.ResDir, "values");
				_values = (Directory.Exists(folder) ? Directory.GetFiles(folder, "*.xml") : new string[0])
					.SelectMany(f => XElement.Load(f).Elements()).Where(e => e.Attribute("name") != null)
					.GroupBy(e => (e.Name.LocalName == "item" ? (string)e.Attribute("type") : e.Name.LocalName) + "/" + (string)e.Attribute("name"))
					.ToDictionary(g => g.Key, g => g.Last().Value);
			}
			string value;
			if (!_values.TryGetValue(kind + "/" + name, out value))
				throw new NotFoundException(kind + "/" + name);
			return Resolve(value);
		}

		internal static string Resolve(string value)
		{
			if (value == null || !value.StartsWith("@") || !value.Contains("/"))
				return value;
			var parts = value.Substring(1).Split('/');
			return parts[0] == "string" ? Text(parts[1]) : Value(parts[0], parts[1]);
		}

		// A layout size in pixels.
		internal static int Dimension(string value)
		{
			value = Resolve(value) ?? "wrap_content";
			if (value.EndsWith("_parent") || value == "wrap_content")
				return value == "wrap_content" ? -2 : -1;
			var metrics = Instance.DisplayMetrics;
			float scale = value.EndsWith("dp") || value.EndsWith("dip") ? metrics.Density : value.EndsWith("sp") ? metrics.ScaledDensity : 1;
			return (int)(float.Parse(value.TrimEnd("adipsx".ToCharArray()), CultureInfo.InvariantCulture) * scale + 0.5f);
		}

		private string Name(int id, string kind)
		{
			var name = DeviceHost.NameOf(id) ?? "";
			return name.StartsWith(kind + "/") ? name.Substring(kind.Length + 1) : Missing(id);
		}

		private static string Missing(int id)
		{
			throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
		}

		public class NotFoundException : Java.Lang.RuntimeException
		{
			public NotFoundException(string message) : base(message) { }
		}
	}

	public sealed class AssetManager : Java.Lang.Object
	{
		internal static readonly AssetManager Instance = new AssetManager();

		internal string PathOf(string fileName) => Path.Combine(DeviceHost.AppBase, "Assets", fileName);
	}
}
