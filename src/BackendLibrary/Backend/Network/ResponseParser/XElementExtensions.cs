/*
 * Null-tolerant readers over LINQ to XML, used by the response parsers: a missing child or
 * attribute gives null, or an empty sequence for lists, instead of throwing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace BackendLibrary.Backend.Network.ResponseParser
{
    public static class XElementExtensions
    {
        public static string GetCData(this XElement e, string childName)
        {
            return e.Element(childName)?.Value;
        }

        public static IEnumerable<XElement> GetElementsList(this XElement e, string listName, string itemName)
        {
            return e.Element(listName)?.Elements(itemName) ?? Enumerable.Empty<XElement>();
        }

        /// <summary>
        /// Reads a child of the form &lt;name value="..."/&gt; and returns its value attribute.
        /// </summary>
        public static string GetAttributeValueTag(this XElement e, string childName)
        {
            return e.Element(childName)?.Attribute("value")?.Value;
        }

        public static string GetAttributeValue(this XElement e, string attributeName)
        {
            return e.Attribute(attributeName)?.Value;
        }

        /// <summary>
        /// Looks only at direct children, not deeper descendants.
        /// </summary>
        public static bool Contains(this XElement e, string childName)
        {
            return e.Element(childName) != null;
        }
    }
}
