/*
 * Shows one server message's points as a borderless dialog with scale-in and scale-out animations,
 * then reports to the backend when the message starts and stops showing. NewInstance stores the
 * message id in the arguments, and OnCreate looks that message up and caches its points and text.
 * OnCreateView builds the view from those cached values. Tapping the panel plays the exit
 * animation, whose end handler marks the message as OK-clicked and dismisses the dialog.
 * ShowMessage adds the fragment to the frontend's current activity.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.Utils.Messages;
using Android.Support.V4.App;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Views.Animations;
using System;
using BackendLibrary.LogFolder;


namespace Frontend.Fragments
{
	public class SuperPointsDialogFragment : DialogFragment, IMessageWithPoints
	{

		private int _pointsValue;
		private string _pointsText;
		private ServerMessage _message;
	
		public SuperPointsDialogFragment ()
		{

		}

		/// <summary>
		/// The id goes into the Arguments bundle, which Android restores when it recreates the
		/// fragment, so OnCreate can look the message up again.
		/// </summary>
		public static SuperPointsDialogFragment NewInstance(long messageId) {
			var dialogFragment = new SuperPointsDialogFragment();
			var arguments = new Bundle();
			arguments.PutLong("MESSAGE_ID", messageId);
			dialogFragment.Arguments = arguments;
			return dialogFragment;
		}

		public override void OnCreate(Bundle savedInstanceState) {
			try {
				
				base.OnCreate(savedInstanceState);
				// Throws when no message has that id or it is not a ServerMessage; the catch then
				// leaves _message null, which every later callback checks, and dismisses the
				// fragment, as its dialog does not exist yet.
				_message = (ServerMessage)LpBackend.Instance.GetMessageById(Arguments.GetLong ("MESSAGE_ID"));
				_pointsValue = _message.Points;
				_pointsText = _message.Text;
				// Android requires SetStyle to be called before the dialog is created, which is
				// why it runs in OnCreate and not in OnCreateView.
				SetStyle(DialogFragment.StyleNoTitle, 16973833);
			} 
			catch(Exception e){
				LpLogger.LOG_W ("Super error in OnCreate of SuperPointsDialogFragment ", e);
				Dismiss ();
			}
		}

		/// <summary>
		/// This runs on every dismissal, so the backend also hears that the message stopped showing
		/// when the exit animation never played.
		/// </summary>
		public override void OnDismiss(Android.Content.IDialogInterface dialog) {
			base.OnDismiss (dialog);
			if (_message != null) {
				LpBackend.Instance.OnMessageEndShowing (_message.Id);
			}
		}

		public override void OnStart() {
			base.OnStart ();
			if (_message != null) {
				LpBackend.Instance.OnMessageStartShowing (_message.Id);
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			try {
				var v = inflater.Inflate( Resource.Layout.super_points, null);
				var tvPoints = v.FindViewById< TextView >(Resource.Id.tvDialogPoints);
				// Points of 50 display as "+50 ".
				tvPoints.Text = "+" + _pointsValue.ToString() + " ";
				var tvText = v.FindViewById< TextView >(Resource.Id.tvDialogText);
				if(!string.IsNullOrEmpty (_pointsText)){
					tvText.Text = _pointsText;
					tvText.Visibility = ViewStates.Visible;
				}else {
					// Invisible, unlike Gone, keeps the text view's space in the layout, so the
					// panel size does not change.
					tvText.Visibility = ViewStates.Invisible;
				}


				var panel = v.FindViewById< ViewGroup >(Resource.Id.llDialogParent);

				// The animation is loaded once and reused. OK and dismissal run in its end
				// handler, so the dialog closes only after the scale-out has finished.
				var exitAnimation = AnimationUtils.LoadAnimation (Activity, Resource.Animation.scale_points_out);
						exitAnimation.AnimationEnd += (sender, args) => {
							if(_message!=null){
								LpBackend.Instance.OnMessageEndShowing (_message.Id);
								_message.OkButtonClicked ();
							}else{
								LpLogger.LOG_E ("Cant find message with id "+Arguments.GetLong ("MESSAGE_ID"));
							}

								Dismiss ();
						};


				// A tap anywhere on the panel starts the exit animation; nothing closes the dialog
				// at the moment of the tap.
				panel.Click += (sender, args) => {
					panel.StartAnimation(exitAnimation);
				};

				// The transparent window background hides the default dialog frame, leaving only
				// the inflated panel visible.
				Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));


				var enterAnimation = AnimationUtils.LoadAnimation (Activity, Resource.Animation.scale_points_in);
				panel.StartAnimation(enterAnimation);
				return v;
			}catch(Exception e){
				LpLogger.LOG_E ("Super error in OnCreateView of SuperPointsDialogFragment ", e);
		
				// Returning null after cancelling leaves the dialog with no content view.
				Dialog.Cancel ();
				return null;

			}
		}

		public void ShowMessage(){
				// If the frontend context is not a FragmentActivity, nothing is shown.
				var activity = LpFrontend.Context as FragmentActivity;
				if(activity!=null){
					FragmentTransaction transaction = activity.SupportFragmentManager.BeginTransaction();
					transaction.SetCustomAnimations(Resource.Animation.dialog_animation_in, Resource.Animation.dialog_animation_out);
					transaction.Add(this, Class.Name);

					// CommitAllowingStateLoss lets the add go ahead even after the activity has
					// saved its state, but the dialog may then be lost if that state is restored.
					transaction.CommitAllowingStateLoss();
				}
		}

	}
}
