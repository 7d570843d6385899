namespace BackendLibrary.config
{
    public interface IPlatformConfiguration
    {
        bool IsDebugConfiguration { get; }
        int PartnerId { get; }
        string ServerUrl { get; }
        string CryptoKey { get; }
        string CryptoIv { get; }
        /// <summary>
        /// A public page answering "Success", which SmartPingTask reads when the server does not answer.
        /// </summary>
        string ConnectivityCheckUrl { get; }
        /// <summary>
        /// Folder for the model, persistence fields, caches and logs.
        /// </summary>
        string StoragePath { get; }
        bool IsCellularDataEnabled();
        bool IsWiFiEnabled();
        bool IsConnectedViaWiFi();
        /// <summary>
        /// The phone's maker, as Android's Build.MANUFACTURER.
        /// </summary>
        string GetManufacturer();
        int GetScreenWidthPx();
    }
}
