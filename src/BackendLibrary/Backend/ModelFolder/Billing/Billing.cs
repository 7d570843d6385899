/*
 * Holds the billing header, payment button label, bills and categories. GetSortedBills regroups
 * the bills under their categories on each call.
 */
using System.Collections.Generic;
using System.Linq;

namespace BackendLibrary.Backend.ModelFolder.Billing
{
    public class Billing
    {
        public string Header { get; set; }
        public string PaymentButtonName { get; set; }
        public List<Bill> Bills { get; set; }
        public List<BillCategory> BillCategories { get; set; }

        public IEnumerable<BillCategory> GetSortedBills()
        {
            foreach (var category in BillCategories)
            {
                // Overwrites each category's Cards with its bills sorted by priority. Bills
                // matching no category id are left out.
                category.Cards = Bills.Where(b => b.BillCategoryId == category.Id).OrderBy(b => b.Priority).ToList<AbstractCard>();
            }
            return BillCategories.OrderBy(c => c.Priority).ToList();
        }
    }
}
