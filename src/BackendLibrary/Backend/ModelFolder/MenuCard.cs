/*
 * A menu item card that adds a price and an order count to AbstractCard. The count feeds the
 * category and menu totals.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.ModelFolder
{
    [DataContract]
    public class MenuCard : AbstractCard
    {
        /// <summary>
        /// Not read from XML, so it starts at 0; MenuCategory and DeliveryMenu sum it.
        /// </summary>
        [DataMember] public int OrderCount { get; set; }
        [DataMember] public bool PriceVisible { get; set; }
        [DataMember] public decimal Price { get; set; }
        [DataMember] public bool PriceIsBonus { get; set; }

        public MenuCard(XElement e) : base(e)
        {
            // The value, bonus and visible settings all live as attributes on the "price" child.
            var price = e.Element("price");
            Price = Convert.ToDecimal(price.GetAttributeValue("value"), CultureInfo.InvariantCulture);
            PriceIsBonus = Convert.ToBoolean(price.GetAttributeValue("bonus"));
            PriceVisible = Convert.ToBoolean(price.GetAttributeValue("visible"));
        }

        public string GetPriceTextToShow(out bool isBonus)
        {
            isBonus = PriceIsBonus;
            // Formats with at most two decimals: 150.00 shows "150", 12.5 shows "12.5", 9.999
            // rounds to "10".
            return Price.ToString("0.##", CultureInfo.InvariantCulture);
        }
    }
}
