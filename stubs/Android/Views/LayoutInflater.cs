// Stand-in for Android.Views.LayoutInflater of Xamarin.Android: views from the app's layout/*.axml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Util;

namespace Android.Views
{
	// Elements are widgets of Android.Widget/Views, or by full name (any case) stand-in or app types.
	public class LayoutInflater : Java.Lang.Object
	{
		private static readonly Dictionary<int, XElement> Layouts = new Dictionary<int, XElement>();
		private static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();

		private LayoutInflater(Context context) { Context = context; }
		public Context Context { get; private set; }
		public static LayoutInflater From(Context context) => new LayoutInflater(context);
		public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var layout = Load(resource);
			// Android throws InflateException for a merge layout unless root is given and
			// attachToRoot is true, and this stub checks neither.
			if (layout.Name.LocalName == "merge")
			{
				AddChildren(layout, root);
				return root;
			}
			var view = Create(layout, root);
			if (root == null || !attachToRoot)
				return view;
			root.AddView(view);
			return root;
		}

		/// <summary>
		/// Every element but a top-level merge is taken as a view class here, so include and other
		/// special Android tags are not handled.
		/// </summary>
		private View Create(XElement element, ViewGroup parent)
		{
			var attrs = new LayoutAttributes(element);
			View view;
			try
			{
				view = (View)Activator.CreateInstance(TypeOf(element.Name.LocalName), Context, attrs);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			if (parent != null)
				view.LayoutParameters = parent.NewParams(Resources.Dimension(attrs["layout_width"]), Resources.Dimension(attrs["layout_height"]));
			if (view is ViewGroup)
				AddChildren(element, (ViewGroup)view);
			view.OnFinishInflate();
			return view;
		}

		private void AddChildren(XElement element, ViewGroup group)
		{
			foreach (var child in element.Elements())
				group.AddView(Create(child, group));
		}

		private static XElement Load(int resource)
		{
			lock (Layouts)
			{
				if (!Layouts.ContainsKey(resource))
				{
					var name = DeviceHost.NameOf(resource) ?? "";
					var file = name.StartsWith("layout/") ? DeviceHost.FindFile("layout", name.Substring(7)) : null;
					if (file == null)
						throw new Resources.NotFoundException("Layout resource ID #0x" + resource.ToString("x"));
					Layouts[resource] = XElement.Load(file);
				}
				return Layouts[resource];
			}
		}

		private static Type TypeOf(string tag)
		{
			lock (Types)
			{
				if (!Types.ContainsKey(tag))
				{
					var platform = typeof(View).Assembly.GetTypes();
					Types[tag] = (tag.Contains(".")
						? platform.Concat(DeviceHost.AppAssembly.GetTypes()).FirstOrDefault(t => string.Equals(t.FullName, tag, StringComparison.OrdinalIgnoreCase))
						: platform.FirstOrDefault(t => t.Name == tag && (t.Namespace == "Android.Widget" || t.Namespace == "Android.Views")))
						?? throw new InflateException("Binary XML file: Error inflating class " + tag);
				}
				return Types[tag];
			}
		}
	}

	public class InflateException : Java.Lang.RuntimeException
	{
		public InflateException(string message) : base(message) { }
	}

	internal sealed class LayoutAttributes : Java.Lang.Object, IAttributeSet
	{
		private readonly XElement _element;

		internal LayoutAttributes(XElement element) { _element = element; }
		internal string this[string name] => GetAttributeValue(null, name);
		internal string Text(string name) => Resources.Resolve(this[name]);

		public string GetAttributeValue(string namespaceURI, string name)
		{
			var attribute = _element.Attributes().FirstOrDefault(a => a.Name.LocalName == name && (namespaceURI == null || a.Name.NamespaceName == namespaceURI));
			return attribute == null ? null : attribute.Value;
		}
	}
}
