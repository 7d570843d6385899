/*
 * A top-level section that adds how many cards to show and its child sections. The children are
 * parsed from XML and sorted by priority.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.UserInterface;

namespace BackendLibrary.Backend.ModelFolder
{
    [DataContract]
    public class ParentSection : AbstractSection
    {
        [DataMember] public int CardsCountToShow { get; set; }
        [DataMember] public List<ChildSection> ChildSections { get; set; }

        public ParentSection(XElement e) : base(e)
        {
            // A missing value converts to 0.
            CardsCountToShow = Convert.ToInt32(e.GetAttributeValue("cards-count-to-show"));
            // Child sections come from "section" elements under "child-sections", sorted by
            // ascending Priority, which is stable for ties.
            ChildSections = e.GetElementsList("child-sections", "section").Select(s => new ChildSection(s)).OrderBy(s => s.Priority).ToList();
        }

        /// <summary>
        /// A parent section always shows as a header on every screen.
        /// </summary>
        public override MainScreenElementType GetScreenCardType(ApplicationScreenType screen) => MainScreenElementType.SectionHeaderElement;
    }
}
