/*
 * A section nested under a parent section, parsed from XML, with a flag for showing its image.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.UserInterface;

namespace BackendLibrary.Backend.ModelFolder
{
    [DataContract]
    public class ChildSection : AbstractSection
    {
        [DataMember] public bool NeedToShowImage { get; set; }

        public ChildSection(XElement e) : base(e)
        {
            // Convert.ToBoolean turns null into false and matches "true"/"false" ignoring case;
            // any other text throws FormatException.
            NeedToShowImage = Convert.ToBoolean(e.GetAttributeValue("show-image"));
        }

        public override MainScreenElementType GetScreenCardType(ApplicationScreenType screen) => MainScreenElementType.ChildSectionElement;
    }
}
