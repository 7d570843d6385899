/*
 * Holds the delivery menu parsed from XML: a header and categories sorted by priority. Order
 * totals are computed on demand by walking the categories' MenuCard items, so they always reflect
 * the current OrderCount values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.UserInterface;

namespace BackendLibrary.Backend.ModelFolder
{
    /// <summary>
    /// The delivery menu; as a list element it is the header row of the menu screen.
    /// </summary>
    [DataContract]
    public class DeliveryMenu : IMainScreenElement
    {
        [DataMember] public string Header { get; set; }
        [DataMember] public List<MenuCategory> Categories { get; set; }

        public DeliveryMenu(XElement e)
        {
            Header = e.GetCData("header");
            // Categories come from "category" elements under "categories" and are sorted by
            // ascending Priority; OrderBy is stable, so equal priorities keep server order.
            Categories = e.GetElementsList("categories", "category").Select(c => new MenuCategory(c)).OrderBy(c => c.Priority).ToList();
        }

        public int GetOrderCount() => Categories.Sum(c => c.GetOrderCount());

        /// <summary>
        /// Bonus-priced items are excluded from the money total: cards of 2 × 150 and 1 × 50 bonus
        /// give 300.
        /// </summary>
        public decimal GetOrderSum() => Categories.SelectMany(c => c.Cards.OfType<MenuCard>()).Where(c => !c.PriceIsBonus).Sum(c => c.OrderCount * c.Price);

        public MainScreenElementType GetScreenCardType(ApplicationScreenType screen) => MainScreenElementType.SectionHeaderElement;
    }
}
