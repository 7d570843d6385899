using System.IO;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.CacheFolder
{
    /// <summary>
    /// Image bytes in files StoragePath/images/{CacheKey}.
    /// </summary>
    public static class ImagesCache
    {
        internal static string PathOf(LPImage image)
        {
            return CacheFile.PathOf("images/" + image.CacheKey);
        }

        internal static void Save(LPImage image, byte[] bytes)
        {
            string path = PathOf(image);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
        }

        /// <summary>
        /// Called before a gift-certificates sync is applied: deletes the files of the images the
        /// model holds now, which the sync replaces.
        /// </summary>
        public static void DeleteOldGiftCertificatesImages()
        {
            if (Engine.Instance.Model.GiftCertificateImages == null)
            {
                return;
            }
            foreach (GiftCertificateImage image in Engine.Instance.Model.GiftCertificateImages)
            {
                File.Delete(PathOf(image.Image));
            }
        }
    }
}
