/*
 * Offer card that reads optional from and to timestamps from a period element and formats them for
 * a validity label.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    [DataContract]
    public class Offer : AbstractCard
    {
        [DataMember] public long DateFrom { get; set; }
        [DataMember] public long DateTo { get; set; }

        public Offer(XElement e) : base(e)
        {
            var period = e.Element("period");
            // A missing period element or attribute converts to 0, meaning no date.
            DateFrom = Convert.ToInt64(period?.GetAttributeValue("from"));
            DateTo = Convert.ToInt64(period?.GetAttributeValue("to"));
        }

        /// <summary>
        /// True when the offer has a date; periodFlag tells that both ends are given.
        /// </summary>
        public bool NeedToShowActualPeriodLabel(bool forPreview, out string dateFrom, out string dateTo, out bool periodFlag)
        {
            // For example, a from of 0 with a to set returns true, periodFlag false, an empty
            // dateFrom and the formatted dateTo.
            dateFrom = DateText(DateFrom);
            dateTo = DateText(DateTo);
            periodFlag = DateFrom != 0 && DateTo != 0;
            return DateFrom != 0 || DateTo != 0;
        }
    }
}
