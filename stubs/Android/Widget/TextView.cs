// Stand-in for the text widgets of Android.Widget (Xamarin.Android).
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class TextView : View
	{
		private string _text = "";
		private string _hint;
		private IInputFilter[] _filters = new IInputFilter[0];

		public TextView(Context context, IAttributeSet attrs = null) : base(context, attrs) { }
		public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
		public event EventHandler<TextChangedEventArgs> TextChanged;
		public string Hint { get { return _hint; } set { _hint = value; DeviceHost.Changed(); } }
		public InputTypes InputType { get; set; }
		public IKeyListener KeyListener { get; set; } = TextKeyListener.Instance;
		public IMovementMethod MovementMethod { get; set; }
		public int SelectionStart { get; private set; }
		internal virtual bool IsEditor => false;
		public void SetFilters(IInputFilter[] filters) => _filters = filters;
		/// <summary>
		/// The typeface, text size and link color set here are ignored in this stub.
		/// </summary>
		public void SetTypeface(Typeface tf, TypefaceStyle style) { }
		public void SetTextSize(ComplexUnitType unit, float size) { }
		public void SetLinkTextColor(Color color) { }
		public void Append(Java.Lang.ICharSequence text) => Replace(_text.Length, 0, text.ToString(), SelectionStart);
		internal void SetSelectionAt(int index) => SelectionStart = index;

		// Filtered; the change events have the real counts; the caret goes to 0.
		public string Text
		{
			get { return _text; }
			set { Replace(0, _text.Length, Filter(value ?? "", "", 0), 0); }
		}

		internal override void Apply(LayoutAttributes attrs)
		{
			base.Apply(attrs);
			if (attrs["maxLength"] != null)
				_filters = new IInputFilter[] { new InputFilterLengthFilter(int.Parse(attrs["maxLength"])) };
			_text = Filter(attrs.Text("text") ?? "", "", 0);
			_hint = attrs.Text("hint");
			var type = attrs["inputType"] ?? "";
			InputType = type.StartsWith("number") ? InputTypes.ClassNumber | (type.Contains("Decimal") ? InputTypes.NumberFlagDecimal : 0)
				: type == "phone" ? InputTypes.ClassPhone : InputTypes.ClassText;
		}

		// The keyboard: a character at a time, filtered, at the caret.
		internal bool Type(string text)
		{
			if (!IsEditor || KeyListener == null || !Focusable || !Enabled)
				return false;
			var klass = InputType & InputTypes.MaskClass;
			foreach (char c in text)
			{
				if (!char.IsDigit(c) && (klass == InputTypes.ClassNumber && !(c == '.' && InputType.HasFlag(InputTypes.NumberFlagDecimal))
					|| klass == InputTypes.ClassPhone && "+*#()-. ".IndexOf(c) < 0))
					continue;
				var insert = Filter(c.ToString(), _text, SelectionStart);
				if (insert.Length > 0)
					Replace(SelectionStart, 0, insert, SelectionStart + insert.Length);
			}
			return true;
		}

		// The backspace key: the character before the caret.
		internal bool Backspace()
		{
			if (!IsEditor || KeyListener == null || !Focusable || !Enabled)
				return false;
			if (SelectionStart > 0)
				Replace(SelectionStart - 1, 1, "", SelectionStart - 1);
			return true;
		}

		private void Replace(int start, int before, string insert, int caret)
		{
			if (BeforeTextChanged != null)
				BeforeTextChanged(this, new TextChangedEventArgs(_text, start, before, insert.Length));
			_text = _text.Remove(start, before).Insert(start, insert);
			SelectionStart = caret;
			DeviceHost.Changed();
			if (TextChanged != null)
				TextChanged(this, new TextChangedEventArgs(_text, start, before, insert.Length));
		}

		private string Filter(string source, string dest, int at)
		{
			foreach (var filter in _filters)
				source = (filter.FilterFormatted(new Java.Lang.String(source), 0, source.Length, new SpannedString(dest), at, at) ?? new Java.Lang.String(source)).ToString();
			return source;
		}
	}

	public class EditText : TextView
	{
		public EditText(Context context, IAttributeSet attrs = null) : base(context, attrs) { }
		internal override bool IsEditor => true;
		/// <summary>
		/// Any index is stored, while Android throws IndexOutOfBoundsException when it lies outside
		/// the text.
		/// </summary>
		public void SetSelection(int index) => SetSelectionAt(index);
	}

	public class Button : TextView
	{
		public Button(Context context, IAttributeSet attrs = null) : base(context, attrs) { }
	}

	public class CompoundButton : Button
	{
		private bool _checked;

		public CompoundButton(Context context, IAttributeSet attrs = null) : base(context, attrs) { }
		public bool Checked { get { return _checked; } set { _checked = value; DeviceHost.Changed(); } }
		public void Toggle() => Checked = !Checked;

		internal override void Apply(LayoutAttributes attrs) { base.Apply(attrs); _checked = attrs["checked"] == "true"; }

		public override bool PerformClick()
		{
			Toggle();
			return base.PerformClick();
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context, IAttributeSet attrs = null) : base(context, attrs) { }
	}
}
