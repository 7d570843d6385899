/*
 * Pairs an image URL with its downloaded bytes. Only Url is a DataMember, so after deserialization
 * Image is null and IsLoaded is false until the bytes are set again. CacheKey is the file-name
 * part of the URL.
 */
using System.IO;
using System.Runtime.Serialization;

namespace BackendLibrary.UtilsFolder
{
    [DataContract]
    public class LPImage
    {
        [DataMember] public string Url { get; set; }
        public byte[] Image { get; set; }

        public LPImage(string url)
        {
            Url = url;
        }

        public string CacheKey => Path.GetFileName(Url);

        public bool IsLoaded() => Image != null;

        public override string ToString() => Url;
    }
}
