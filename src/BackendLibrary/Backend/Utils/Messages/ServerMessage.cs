/*
 * Builds a points message from a sync XML element; a missing id or points attribute or text
 * element makes the constructor throw. These messages have no actions and are not placed in the
 * ApplicationMessage registry.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.Utils.Messages
{
    /// <summary>
    /// A points message from sync: &lt;message id points&gt;&lt;text&gt;CDATA&lt;/text&gt;&lt;/message&gt;.
    /// </summary>
    [DataContract]
    public class ServerMessage : ApplicationMessage
    {
        [DataMember] public int Points { get; set; }

        public ServerMessage(XElement e)
        {
            Id = Convert.ToInt64(e.Attribute("id").Value);
            Points = Convert.ToInt32(e.Attribute("points").Value);
            Text = e.Element("text").Value;
            Type = MessageLogicType.ServerMessage;
            OkText = I18N.OK;
        }
    }
}
