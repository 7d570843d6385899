// Stand-in for Android.Text and Android.Text.Method of Xamarin.Android.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

namespace Android.Text
{
	public interface IInputFilter
	{
		Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
	}

	public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
	{
		private readonly int _max;

		public InputFilterLengthFilter(int max) { _max = max; }

		public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
		{
			int keep = _max - (dest.ToString().Length - (dend - dstart));
			return keep >= end - start ? null : new Java.Lang.String(keep <= 0 ? "" : source.ToString().Substring(start, keep));
		}
	}

	public interface ISpanned : Java.Lang.ICharSequence { }

	public class SpannedString : Java.Lang.Object, ISpanned
	{
		private readonly string _text;

		public SpannedString(string text) { _text = text; }
		public override string ToString() => _text;
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
		{
			Text = text;
			Start = start;
			BeforeCount = before;
			AfterCount = after;
		}

		public IEnumerable<char> Text { get; private set; }
		public int Start { get; private set; }
		public int BeforeCount { get; private set; }
		public int AfterCount { get; private set; }
	}

	[Flags]
	public enum InputTypes { ClassText = 1, ClassNumber = 2, ClassPhone = 3, MaskClass = 0xF, NumberFlagDecimal = 0x2000 }

	public static class Html
	{
		public static ISpanned FromHtml(string source)
		{
			// Only line break and paragraph end tags leave a trace, as newlines, and all other
			// tags are dropped with no styling or links, unlike Android's Html.FromHtml, which
			// gives spans.
			var text = Regex.Replace(Regex.Replace(source, @"\s+", " "), @"<br\s*/?>|</p>", "\n", RegexOptions.IgnoreCase);
			return new SpannedString(WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", "")).Trim());
		}
	}
}

namespace Android.Text.Method
{
	public interface IMovementMethod { }

	public interface IKeyListener { }

	public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
	{
		public static IMovementMethod Instance { get; } = new LinkMovementMethod();
	}

	internal sealed class TextKeyListener : Java.Lang.Object, IKeyListener
	{
		internal static readonly TextKeyListener Instance = new TextKeyListener();
	}
}
