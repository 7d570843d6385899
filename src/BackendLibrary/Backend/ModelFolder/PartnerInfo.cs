/*
 * Parses the partner's configuration from XML: id, texts, phone prefix, currency, EULA, the
 * user-data server address, enabled features, questions and an optional external integration.
 * Model.UserDataServerAddress reads through this object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.ModelFolder
{
    [DataContract]
    public class PartnerInfo
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public string DigitalCodeValidationHintText { get; set; }
        [DataMember] public string TextToShowWithDigitalCode { get; set; }
        [DataMember] public string PhonePrefix { get; set; }
        [DataMember] public string Currency { get; set; }
        [DataMember] public string Eula { get; set; }
        [DataMember] public string UserDataServerAddress { get; set; }
        [DataMember] public List<string> Features { get; set; }
        [DataMember] public List<Question> Questions { get; set; }

        /// <summary>
        /// Null when the partner has no external integration (no registration gate).
        /// </summary>
        [DataMember] public ExternalIntegrationInfo ExternalIntegration { get; set; }

        public PartnerInfo(XElement e)
        {
            Id = Convert.ToInt32(e.GetAttributeValue("id"));
            DigitalCodeValidationHintText = e.GetCData("digital-code-validation-hint-text");
            TextToShowWithDigitalCode = e.GetCData("text-to-show-with-digital-code");
            // Phone prefix, currency and server address are read with GetAttributeValueTag, unlike
            // the id, which uses GetAttributeValue.
            PhonePrefix = e.GetAttributeValueTag("phone-prefix");
            Currency = e.GetAttributeValueTag("currency");
            Eula = e.GetCData("eula");
            UserDataServerAddress = e.GetAttributeValueTag("user-data-server-address");
            // Features are kept only as their name attribute strings.
            Features = e.GetElementsList("features", "feature").Select(f => f.GetAttributeValue("name")).ToList();
            // Questions keep the server's order; unlike sections they are not sorted.
            Questions = e.GetElementsList("questions", "question").Select(q => new Question(q)).ToList();
            if (e.Contains("external-integration"))
                ExternalIntegration = new ExternalIntegrationInfo(e.Element("external-integration"));
        }
    }
}
