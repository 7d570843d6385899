using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace BackendLibrary.Utils.i18n
{
    /// <summary>
    /// The texts of one language and version, from &lt;texts version language-id&gt;&lt;text key&gt;.
    /// </summary>
    [DataContract]
    public class ServerTexts
    {
        [DataMember] public long Version { get; set; }
        [DataMember] public int LanguageId { get; set; }
        [DataMember] public Dictionary<string, string> Texts { get; set; } = new Dictionary<string, string>();

        public ServerTexts(XElement e)
        {
            Version = Convert.ToInt64(e.Attribute("version").Value);
            LanguageId = Convert.ToInt32(e.Attribute("language-id").Value);
            foreach (var text in e.Elements("text"))
                Texts[text.Attribute("key").Value] = text.Value;
        }

        /// <summary>
        /// Null when the key is not among the texts.
        /// </summary>
        public string Get(string key)
        {
            string text;
            return Texts.TryGetValue(key, out text) ? text : null;
        }
    }
}
