/*
 * Refreshes the user info of one social account and then schedules a model save. No download or
 * save happens when that account's network is not logged in, or when the engine reports no
 * internet connection.
 */
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.SocialNetworks;

namespace BackendLibrary.Backend.TasksFolder
{
	public class DownloadSocialAccountUserInfoTask : Task
	{
		private readonly SocialAccount _socialAccount;

		public DownloadSocialAccountUserInfoTask(SocialAccount socialAccount) : base("DownloadSocialAccountUserInfoTask: " + socialAccount.NetworkType)
		{
			_socialAccount = socialAccount;
		}

		public override void ExecuteTask()
		{
			if (!LpBackend.Instance.IsLoggedIn(_socialAccount.NetworkType))
			{
				return;
			}

			if (Engine.NetworkState == NetworkState.NoInternetConnection)
			{
				return;
			}

			SocialAccount.DownloadUserInfo(_socialAccount);

			Engine.ScheduleSaveModelImmediately();
		}
	}
}
