/*
 * Parses a gift certificate image entry from XML: its id and an image built from the url
 * attribute.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.Backend.ModelFolder
{
    [DataContract]
    public class GiftCertificateImage
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public LPImage Image { get; set; }

        public GiftCertificateImage(XElement e)
        {
            Id = Convert.ToInt32(e.GetAttributeValue("id"));
            // The raw url string is handed to LPImage; no check on it is made here.
            Image = new LPImage(e.GetAttributeValue("url"));
        }
    }
}
