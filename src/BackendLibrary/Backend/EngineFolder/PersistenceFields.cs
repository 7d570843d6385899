/*
 * Keeps the selected city and language ids, a server URL and an IP-address flag in a data-contract
 * file, separate from the model cache. Engine.Start loads it.
 */
using System.Runtime.Serialization;
using BackendLibrary.CacheFolder;

namespace BackendLibrary.Backend.EngineFolder
{
    /// <summary>
    /// Settings kept apart from the model, in StoragePath/persistence.xml; every set saves the file.
    /// </summary>
    [DataContract]
    public class PersistenceFields
    {
        private const string FileName = "persistence.xml";

        [DataMember] private int _selectedCityId;
        [DataMember] private int _selectedLanguageId;
        [DataMember] private string _serverUrl;
        [DataMember] private bool _useIpAddress;

        public int SelectedCityId
        {
            get { return _selectedCityId; }
            // Each setter writes the whole file, so setting several fields in a row saves once per
            // field.
            set { _selectedCityId = value; Save(); }
        }

        public int SelectedLanguageId
        {
            get { return _selectedLanguageId; }
            set { _selectedLanguageId = value; Save(); }
        }

        public string ServerUrl
        {
            get { return _serverUrl; }
            set { _serverUrl = value; Save(); }
        }

        public bool UseIpAddress
        {
            get { return _useIpAddress; }
            set { _useIpAddress = value; Save(); }
        }

        public void Save()
        {
            CacheFile.Save(FileName, this);
        }

        internal static PersistenceFields Load()
        {
            // When CacheFile.Load returns null, defaults are used: ids 0, a null URL and false.
            return CacheFile.Load<PersistenceFields>(FileName) ?? new PersistenceFields();
        }
    }
}
