/*
 * Keeps the geofencing module in one file, geofencing.xml, through CacheFile. Load returns null
 * when the file is missing or can't be read.
 */
using BackendLibrary.Backend.ModelFolder.Geofencing;

namespace BackendLibrary.CacheFolder
{
    public static class GeofencingCache
    {
        private const string FileName = "geofencing.xml";

        public static GeofencingModule Load()
        {
            return CacheFile.Load<GeofencingModule>(FileName);
        }

        public static void Save(GeofencingModule module)
        {
            CacheFile.Save(FileName, module);
        }
    }
}
