/*
 * Reads the SMS code validation limits and the text shown when retries run out from XML.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.ModelFolder
{
    [DataContract]
    public class ExternalSmsValidationSettings
    {
        [DataMember] public int SmsCodeMinLength { get; set; }
        [DataMember] public int SmsCodeMaxLength { get; set; }
        [DataMember] public int RetrySmsRequestMaxCount { get; set; }
        [DataMember] public string SmsEnterCodeMaxRetriesReached { get; set; }

        public ExternalSmsValidationSettings(XElement e)
        {
            // Each limit goes through Convert.ToInt32, so a null value becomes 0 and non-numeric
            // text throws.
            SmsCodeMinLength = Convert.ToInt32(e.GetAttributeValueTag("sms-code-min-length"));
            SmsCodeMaxLength = Convert.ToInt32(e.GetAttributeValueTag("sms-code-max-length"));
            RetrySmsRequestMaxCount = Convert.ToInt32(e.GetAttributeValueTag("retry-sms-request-max-count"));
            SmsEnterCodeMaxRetriesReached = e.GetCData("sms-enter-code-max-retries-reached");
        }
    }
}
