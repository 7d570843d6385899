/*
 * Server texts cached per version as texts/{version}.xml. DeleteOldTexts removes every file in
 * that folder except the kept version; with keepVersion 7, only 7.xml remains. The folder must
 * already exist, as it does after a SaveTexts.
 */
using System.IO;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.CacheFolder
{
    public static class TextsCache
    {
        private const string Folder = "texts";

        public static ServerTexts LoadTexts(long version)
        {
            return CacheFile.Load<ServerTexts>(Folder + "/" + version + ".xml");
        }

        public static void SaveTexts(ServerTexts texts)
        {
            CacheFile.Save(Folder + "/" + texts.Version + ".xml", texts);
        }

        public static void DeleteOldTexts(long keepVersion)
        {
            foreach (string file in Directory.GetFiles(CacheFile.PathOf(Folder)))
            {
                if (Path.GetFileName(file) != keepVersion + ".xml")
                {
                    File.Delete(file);
                }
            }
        }
    }
}
