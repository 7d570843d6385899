/*
 * Parses a selectable language from XML: numeric id, code attribute and CDATA name.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.ModelFolder
{
    [DataContract]
    public class Language
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public string Code { get; set; }
        [DataMember] public string Name { get; set; }

        public Language(XElement e)
        {
            // This Id is the value stored as Model.SelectedLanguageId and sent in requests.
            Id = Convert.ToInt32(e.GetAttributeValue("id"));
            Code = e.GetAttributeValue("code");
            Name = e.GetCData("name");
        }
    }
}
