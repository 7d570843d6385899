/*
 * Holds the app's persisted state: client identity, partner info, languages, cities, sections,
 * menu, messages and more. It is a data contract so it can be stored and restored, and FindCard
 * searches every section list it holds for a card by id. Other code reaches it through
 * Engine.Instance.Model, as the request classes do.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BackendLibrary.Backend.ModelFolder.Internal;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.UserInterface;

namespace BackendLibrary.Backend.ModelFolder
{
    [DataContract]
    public class Model
    {
        /// <summary>
        /// One static lock object shared by every Model instance; nothing in this class takes it
        /// itself.
        /// </summary>
        public static readonly object Lock = new object();

        /// <summary>
        /// A new 32-hex-digit id without hyphens is made on construction; DataContractSerializer
        /// runs no constructor or initializer, so a restored model keeps its stored ids.
        /// </summary>
        [DataMember] public string ClientId { get; set; } = Guid.NewGuid().ToString("N");
        [DataMember] public string PublicId { get; set; } = Guid.NewGuid().ToString("N");
        [DataMember] public PartnerInfo PartnerInfo { get; set; }
        [DataMember] public List<Language> Languages { get; set; }
        [DataMember] public string TextToAskLanguage { get; set; }
        [DataMember] public int SelectedLanguageId { get; set; }
        [DataMember] public List<City> Cities { get; set; }
        [DataMember] public List<District> Districts { get; set; }
        [DataMember] public string TextToAskCity { get; set; }
        [DataMember] public int SelectedCityId { get; set; }
        [DataMember] public long TextsVersion { get; set; }
        /// <summary>
        /// Starts empty so FindCard can walk it before any sections arrive.
        /// </summary>
        [DataMember] public List<ParentSection> Sections { get; set; } = new List<ParentSection>();
        [DataMember] public DeliveryMenu Menu { get; set; }
        [DataMember] public FeedbackMessageCard FeedbackCard { get; set; }
        [DataMember] public bool FeedbackDismissed { get; set; }
        [DataMember] public int PendingFeedbackRating { get; set; }
        [DataMember] public List<ServerMessage> ServerMessages { get; set; } = new List<ServerMessage>();
        /// <summary>
        /// Ids of server messages already shown, kept apart from the message list.
        /// </summary>
        [DataMember] public List<long> ShownServerMessageIds { get; set; } = new List<long>();
        [DataMember] public int OpenUrlTriggerCardId { get; set; }
        [DataMember] public string DeviceToken { get; set; }
        [DataMember] public long GeofenceVersion { get; set; }
        [DataMember] public long GiftCertificateVersion { get; set; }
        [DataMember] public List<GiftCertificateImage> GiftCertificateImages { get; set; }
        [DataMember] public List<GiftCertificateItem> GiftCertificateItems { get; set; }
        [DataMember] public InviteFriendPromoCode InviteFriendPromoCode { get; set; }
        [DataMember] public bool HasUnsentPersonalInfo { get; set; }
        [DataMember] public bool WPCanUseGeolocation { get; set; }
        [DataMember] public bool AppleSubscriptionToPushStatus { get; set; }

        /// <summary>
        /// Reads through PartnerInfo, so PartnerInfo must be set before this is used.
        /// </summary>
        public string UserDataServerAddress => PartnerInfo.UserDataServerAddress;

        /// <summary>
        /// Searches parent sections, then their child sections, then menu categories when a menu
        /// exists; the first card with the id wins and null means none.
        /// </summary>
        public AbstractCard FindCard(int id)
        {
            // Concat with an explicit AbstractSection type lets ParentSection, ChildSection and
            // MenuCategory sequences join into one list.
            var sections = Sections.Concat<AbstractSection>(Sections.SelectMany(s => s.ChildSections));
            if (Menu != null)
                sections = sections.Concat(Menu.Categories);
            return sections.SelectMany(s => s.Cards).FirstOrDefault(c => c.Id == id);
        }
    }
}
