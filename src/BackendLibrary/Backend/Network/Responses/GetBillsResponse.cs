/*
 * Parses a get-bills reply into a header, a payment button caption, bill categories, and bills
 * with their sorted detail parts. Header and caption are read outside any try, so a failure there
 * aborts the whole parse and reaches the caller. Each category and each bill is parsed in its own
 * try, so a malformed entry is logged and skipped while the rest still load. Decimal values are
 * read with the en-US culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BackendLibrary.Backend.ModelFolder.Billing;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    public class GetBillsResponse : Response
    {
        public List<BillCategory> BillCategories { get; set; }
        public List<Bill> Bills { get; set; }
        public string PaymentButtonName { get; set; }
        public string Header { get; set; }
        public GetBillsResponse(string responseString)
        {
            XElement xElementResult = XDocument.Load(new StringReader(responseString)).Root;

            BillCategories = new List<BillCategory>();
            Bills = new List<Bill>();

            Header = xElementResult.GetCData( "header");
            PaymentButtonName = xElementResult.GetCData("payment-button-name");
            IEnumerable<XElement> xElementsCategories = xElementResult .GetElementsList( "categories", "category");
            foreach (XElement xElementCategory in xElementsCategories)
            {
                try
                {
                    // A missing id or priority attribute throws NullReferenceException here, which
                    // drops just this category.
                    int id = Convert.ToInt32(xElementCategory.Attribute("id").Value);
                    int priority = Convert.ToInt32(xElementCategory.Attribute("priority").Value);
                    string name = xElementCategory.GetCData("name");
                    BillCategories.Add(new BillCategory(id, priority, name));
                }
                catch (Exception e)
                {
                    // The null-conditional keeps the log line from throwing again when the id
                    // attribute is missing.
                    LogFolder.LpLogger.LOG_W("Cannot parce bill category: " + xElementCategory.Attribute("id")?.Value, e);
                }
            }
            IEnumerable<XElement> xElementsBills = xElementResult.GetElementsList("bills", "bill");
            foreach (XElement xElementBill in xElementsBills)
            {
                try
                {
                    // The bill id is the bill's position among all bill elements, counted before
                    // any skipping. If the second of three bills fails, the stored ids are 0 and
                    // 2.
                    int id = xElementsBills.ToList().IndexOf(xElementBill);
                    int billCategoryId = Convert.ToInt32(xElementBill.Attribute("category-id").Value);
                    int priority = Convert.ToInt32(xElementBill.Attribute("priority").Value);
                    var billNumber = xElementBill.GetAttributeValueTag("bill-number");
                    var billNumberName = xElementBill.GetCData("bill-number");
                    string name = xElementBill.GetCData("name").Trim();

                    Bill bill = new Bill(id, billNumber, billNumberName, name, billCategoryId, priority);
                    bill.BalancePreviousPeriodText = xElementBill.GetCData("balance-previous-period");
                    // en-US makes the dot the decimal separator whatever the device culture, so
                    // "12.50" reads as 12.5.
                    bill.BalancePreviousPeriodValue = Convert.ToDouble(xElementBill.GetAttributeValueTag("balance-previous-period"), new CultureInfo("en-US"));
                    bill.BalanceCurrentPeriodText = xElementBill.GetCData("balance-current-period");
                    bill.BalanceCurrentPeriodValue = Convert.ToDouble(xElementBill.GetAttributeValueTag("balance-current-period"), new CultureInfo("en-US"));
                    // A bill without a total element throws here and is skipped as a whole.
                    bill.TotalVisiblePrice = xElementBill.Element("total").GetAttributeValue("visible-price");
                    bill.TotalPaymentPrice = Convert.ToDouble(xElementBill.Element("total").GetAttributeValue("payment-price"), new CultureInfo("en-US"));
                    bill.Editable = Convert.ToBoolean(xElementBill.Element("total").GetAttributeValue("editable"));
                    bill.CurrentBillValue = Convert.ToDouble(xElementBill.GetAttributeValueTag("current-bill"), new CultureInfo("en-US"));
                    bill.CurrentBillText = xElementBill.GetCData("current-bill");
                    bill.Detalization = new List<BillPart>();

                    IEnumerable<XElement> xElementsDetalization = xElementBill.GetElementsList("detalization", "bill-part");
                    // A failing part throws out of the bill's try, so one bad part drops the whole
                    // bill.
                    foreach (XElement xElementDetalizationPart in xElementsDetalization)
                    {
                        // The part name is the element's full text content.
                        string detalizationPartName = xElementDetalizationPart.Value;
                        int detalizationPartPriority = Convert.ToInt32(xElementDetalizationPart.Attribute("priority").Value);
                        double detalizationPartValue = Convert.ToDouble(xElementDetalizationPart.GetAttributeValue("value"), new CultureInfo("en-US"));
                        bill.Detalization.Add(new BillPart(detalizationPartName, detalizationPartPriority, detalizationPartValue));
                    }
                    // Parts are ordered by BillPart.PriorityComparator before the bill is stored.
                    bill.Detalization.Sort(BillPart.PriorityComparator);

                    Bills.Add(bill);
                }
                catch (Exception e)
                {
                    LogFolder.LpLogger.LOG_W("Cannot parce bill: " + xElementsBills.ToList().IndexOf(xElementBill), e);
                }
            }
        }
    }
}
