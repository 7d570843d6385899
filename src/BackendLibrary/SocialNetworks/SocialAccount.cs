namespace BackendLibrary.SocialNetworks
{
    public class SocialAccount
    {
        public SocialNetworkType NetworkType { get; set; }

        /// <summary>
        /// The app links no social network SDK, so there is no profile to fetch.
        /// </summary>
        public static void DownloadUserInfo(SocialAccount account)
        {
        }
    }
}
