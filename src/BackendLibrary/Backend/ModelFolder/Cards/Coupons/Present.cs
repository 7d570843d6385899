/*
 * Present card with a price and an optional end date read from XML. It formats the price for
 * display and the end date for a validity label.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    [DataContract]
    public class Present : AbstractCard
    {
        [DataMember] public decimal Price { get; set; }
        [DataMember] public bool PriceIsBonus { get; set; }
        [DataMember] public bool PriceVisible { get; set; }
        [DataMember] public long DateTo { get; set; }

        public Present(XElement e) : base(e)
        {
            var price = e.Element("price");
            // Invariant culture parses a dot decimal separator whatever the device locale.
            Price = Convert.ToDecimal(price.GetAttributeValue("value"), CultureInfo.InvariantCulture);
            PriceIsBonus = Convert.ToBoolean(price.GetAttributeValue("bonus"));
            PriceVisible = Convert.ToBoolean(price.GetAttributeValue("visible"));
            DateTo = Convert.ToInt64(e.Element("period")?.GetAttributeValue("to"));
        }

        public string GetPriceTextToShow(out bool isBonus)
        {
            isBonus = PriceIsBonus;
            // "0.##" keeps at most two decimals and drops trailing zeros, e.g. 150.50 gives
            // "150.5" and 150 gives "150".
            return Price.ToString("0.##", CultureInfo.InvariantCulture);
        }

        public bool NeedToShowActualPeriodLabel(bool forPreview, out string dateTo)
        {
            dateTo = DateText(DateTo);
            // 0, from no period or no to attribute, means no label.
            return DateTo != 0;
        }
    }
}
