/*
 * The social networks a SocialAccount's NetworkType can take.
 */
namespace BackendLibrary.SocialNetworks
{
    public enum SocialNetworkType
    {
        Facebook,
        Vkontakte
    }
}
