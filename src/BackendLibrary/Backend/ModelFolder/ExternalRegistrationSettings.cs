/*
 * Reads the texts and the authorization flag for the external registration flow from an XML
 * element. The flag comes through GetAttributeValueTag and each text is the CDATA of a child
 * element named after it.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.ModelFolder
{
    [DataContract]
    public class ExternalRegistrationSettings
    {
        [DataMember] public bool UserAuthorized { get; set; }
        [DataMember] public string Header { get; set; }
        [DataMember] public string EnterPhoneText { get; set; }
        [DataMember] public string YourPhoneText { get; set; }
        [DataMember] public string CheckboxText { get; set; }
        [DataMember] public string EnterRegistrationDataText { get; set; }
        [DataMember] public string YourNameText { get; set; }
        [DataMember] public string YourSurnameText { get; set; }
        [DataMember] public string HintErrorText { get; set; }
        [DataMember] public string PhoneInfoMessageText { get; set; }

        public ExternalRegistrationSettings(XElement e)
        {
            // Convert.ToBoolean gives false for null and throws on text other than "true" or
            // "false" in any case.
            UserAuthorized = Convert.ToBoolean(e.GetAttributeValueTag("user-authorized"));
            // The texts below all follow the same pattern: one CDATA child per property, with the
            // element name in kebab case.
            Header = e.GetCData("header");
            EnterPhoneText = e.GetCData("enter-phone-text");
            YourPhoneText = e.GetCData("your-phone-text");
            CheckboxText = e.GetCData("checkbox-text");
            EnterRegistrationDataText = e.GetCData("enter-registration-data-text");
            YourNameText = e.GetCData("your-name-text");
            YourSurnameText = e.GetCData("your-surname-text");
            HintErrorText = e.GetCData("hint-error-text");
            PhoneInfoMessageText = e.GetCData("phone-info-message-text");
        }
    }
}
