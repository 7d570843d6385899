/*
 * A bill shown as a card. It is built in code from id, number, name, category and priority rather
 * than from XML, and shown as a text element on every screen. Balances, totals, the current value
 * and the detail parts are plain settable properties without DataMember attributes.
 */
using System.Collections.Generic;
using BackendLibrary.UserInterface;

namespace BackendLibrary.Backend.ModelFolder.Billing
{
    public class Bill : AbstractCard
    {
        public Bill(int id, string billNumber, string billNumberName, string name, int billCategoryId, int priority)
        {
            Id = id;
            BillNumber = billNumber;
            BillNumberName = billNumberName;
            Name = name;
            BillCategoryId = billCategoryId;
            Priority = priority;
        }

        public string BillNumber { get; set; }
        public string BillNumberName { get; set; }
        public string Name { get; set; }
        public int BillCategoryId { get; set; }
        public string BalancePreviousPeriodText { get; set; }
        public double BalancePreviousPeriodValue { get; set; }
        public string BalanceCurrentPeriodText { get; set; }
        public double BalanceCurrentPeriodValue { get; set; }
        public string TotalVisiblePrice { get; set; }
        public double TotalPaymentPrice { get; set; }
        public bool Editable { get; set; }
        public double CurrentBillValue { get; set; }
        public string CurrentBillText { get; set; }
        public List<BillPart> Detalization { get; set; }

        public override MainScreenElementType GetScreenCardType(ApplicationScreenType screen) => MainScreenElementType.TextCardElement;
    }
}
