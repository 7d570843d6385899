/*
 * Base for sections parsed from XML: reads id, priority, version, header text and image, then
 * builds cards through AbstractCard.FromXml sorted by ascending priority. Subclasses supply the
 * screen layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.UserInterface;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.Backend.ModelFolder
{
    [DataContract]
    public abstract class AbstractSection : IMainScreenElement
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public int Priority { get; set; }
        [DataMember] public int Version { get; set; }
        [DataMember] public string HeaderText { get; set; }
        [DataMember] public LPImage HeaderImage { get; set; }
        [DataMember] public List<AbstractCard> Cards { get; set; }

        /// <summary>
        /// Not a DataMember, so it isn't serialized and is false after loading.
        /// </summary>
        public bool Expanded { get; set; }

        protected AbstractSection(XElement e)
        {
            Id = Convert.ToInt32(e.GetAttributeValue("id"));
            Priority = Convert.ToInt32(e.GetAttributeValue("priority"));
            Version = Convert.ToInt32(e.GetAttributeValue("version"));
            HeaderText = e.GetCData("header");
            HeaderImage = new LPImage(e.Element("header-image")?.GetAttributeValue("url"));
            // OrderBy is stable, so cards with equal priority keep their XML order.
            Cards = e.GetElementsList("cards", "card").Select(AbstractCard.FromXml).OrderBy(c => c.Priority).ToList();
        }

        public abstract MainScreenElementType GetScreenCardType(ApplicationScreenType screen);
    }
}
