// Stand-in for the Android.App dialogs of Xamarin.Android: a shown dialog is in DeviceHost.Dialogs.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		public Dialog(Context context) { Context = context; Window = new Window(context); Cancelable = true; }

		public event EventHandler DismissEvent;
		public event EventHandler CancelEvent;
		public Context Context { get; private set; }
		public Window Window { get; private set; }
		public bool IsShowing { get; private set; }
		internal bool Cancelable { get; private set; }
		public void SetContentView(View view) => Window.SetContent(view);
		public void SetCancelable(bool flag) => Cancelable = flag;

		public void Show()
		{
			if (IsShowing)
				return;
			IsShowing = true;
			DeviceHost.Dialogs.Add(this);
			DeviceHost.Changed();
		}

		public void Dismiss()
		{
			if (!IsShowing)
				return;
			IsShowing = false;
			DeviceHost.Dialogs.Remove(this);
			DeviceHost.Changed();
			// DismissEvent fires at once here, and so does CancelEvent in Cancel; on Android both
			// listeners are called later through posted messages.
			if (DismissEvent != null)
				DismissEvent(this, EventArgs.Empty);
		}

		public void Cancel()
		{
			if (IsShowing && CancelEvent != null)
				CancelEvent(this, EventArgs.Empty);
			Dismiss();
		}
	}

	// Views: android:id/title, message, list, button1..3; a press calls its handler, then dismisses.
	public class AlertDialog : Dialog
	{
		private readonly LinearLayout _panel;
		private readonly TextView _title;
		private readonly TextView _message;
		private readonly Button[] _buttons = new Button[3];

		protected AlertDialog(Context context) : base(context)
		{
			_panel = new LinearLayout(context);
			_panel.AddView(_title = new TextView(context) { Id = Resource.Id.Title, Visibility = ViewStates.Gone });
			_panel.AddView(_message = new TextView(context) { Id = Resource.Id.Message, Visibility = ViewStates.Gone });
			SetContentView(_panel);
		}

		public ListView ListView { get; private set; }
		public void SetTitle(string title) => Set(_title, title);
		public void SetMessage(string message) => Set(_message, message);

		/// <summary>
		/// The buttons exist as soon as Create has run, whereas on Android GetButton gives null
		/// until the dialog has been shown.
		/// </summary>
		public Button GetButton(int whichButton) => whichButton < 0 && whichButton > -4 ? _buttons[-1 - whichButton] : null;

		private static void Set(TextView view, string text)
		{
			view.Text = text;
			view.Visibility = string.IsNullOrEmpty(text) ? ViewStates.Gone : ViewStates.Visible;
		}

		private void Pressed(EventHandler<DialogClickEventArgs> handler, int which)
		{
			if (handler != null)
				handler(this, new DialogClickEventArgs(which));
			Dismiss();
		}

		public class Builder : Java.Lang.Object
		{
			private readonly Context _context;
			private readonly List<Action<AlertDialog>> _steps = new List<Action<AlertDialog>>();
			private bool _cancelable = true;

			public Builder(Context context) { _context = context; }
			public Builder SetTitle(string title) => Step(d => d.SetTitle(title));
			public Builder SetMessage(string message) => Step(d => d.SetMessage(message));
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(-1, text, handler);
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(-2, text, handler);

			public Builder SetCancelable(bool cancelable)
			{
				_cancelable = cancelable;
				return this;
			}

			public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
			{
				return Step(d =>
				{
					d.ListView = new ListView(d.Context) { Id = Resource.Id.List, Adapter = new ArrayAdapter<string>(d.Context, 0, items) };
					d.ListView.ItemClick += (sender, args) => d.Pressed(handler, args.Position);
					d._panel.AddView(d.ListView);
				});
			}

			public AlertDialog Create()
			{
				var dialog = new AlertDialog(_context);
				dialog.SetCancelable(_cancelable);
				_steps.ForEach(step => step(dialog));
				return dialog;
			}

			public AlertDialog Show()
			{
				var dialog = Create();
				dialog.Show();
				return dialog;
			}

			private Builder Button(int which, string text, EventHandler<DialogClickEventArgs> handler)
			{
				return Step(d =>
				{
					var button = d._buttons[-1 - which] = new Button(d.Context) { Id = Resource.Id.Button1 - 1 - which, Text = text };
					button.Click += (sender, args) => d.Pressed(handler, which);
					d._panel.AddView(button);
				});
			}

			private Builder Step(Action<AlertDialog> step)
			{
				_steps.Add(step);
				return this;
			}
		}
	}

	public class ProgressDialog : AlertDialog
	{
		public ProgressDialog(Context context) : base(context) { }

		public static ProgressDialog Show(Context context, string title, string message)
		{
			// The dialog stays cancelable here, so DeviceHost.Back cancels it; the three-argument
			// ProgressDialog.show on Android makes it non-cancelable.
			var dialog = new ProgressDialog(context);
			dialog.SetTitle(title);
			dialog.SetMessage(message);
			dialog.Show();
			return dialog;
		}
	}
}
