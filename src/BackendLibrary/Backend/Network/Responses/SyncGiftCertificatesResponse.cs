/*
 * Reads the gift certificate version, 0 when the version value is missing. It then builds two
 * independent lists: images from image elements under gift-certificate-images, and items from item
 * elements under gift-certificate-items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.Backend.ModelFolder;

namespace BackendLibrary.Backend.Network.Responses
{
    public class SyncGiftCertificatesResponse : Response
    {
        public long Version { get; }
        public List<GiftCertificateImage> GiftCertificatesImages { get; }
        public List<GiftCertificateItem> GiftCertificateItems { get; }

        public SyncGiftCertificatesResponse(string xml)
        {
            var root = ResponseFactory.Root(this, xml);
            Version = Convert.ToInt64(root.GetAttributeValueTag("version"));
            // A missing wrapper yields an empty list for that list only.
            GiftCertificatesImages = root.GetElementsList("gift-certificate-images", "image").Select(e => new GiftCertificateImage(e)).ToList();
            GiftCertificateItems = root.GetElementsList("gift-certificate-items", "item").Select(e => new GiftCertificateItem(e)).ToList();
        }
    }
}
