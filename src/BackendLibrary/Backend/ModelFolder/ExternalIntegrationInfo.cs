/*
 * Parses the partner's external integration block: a server URL and two optional settings blocks.
 * Each nested block is built only when its child element exists.
 */
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.ModelFolder
{
    [DataContract]
    public class ExternalIntegrationInfo
    {
        [DataMember] public string ServerUrl { get; set; }
        [DataMember] public ExternalRegistrationSettings ExternalRegistrationSettings { get; set; }
        [DataMember] public ExternalSmsValidationSettings ExternalSmsValidationSettings { get; set; }

        public ExternalIntegrationInfo(XElement e)
        {
            ServerUrl = e.GetAttributeValue("server-url");
            // If the child element is absent the property stays null, so readers must check it
            // before use.
            if (e.Contains("external-registration-settings"))
                ExternalRegistrationSettings = new ExternalRegistrationSettings(e.Element("external-registration-settings"));
            if (e.Contains("external-sms-validation-settings"))
                ExternalSmsValidationSettings = new ExternalSmsValidationSettings(e.Element("external-sms-validation-settings"));
        }
    }
}
