/*
 * A named bill group; the name goes to Text, and Billing.GetSortedBills fills Cards.
 */
using System.Collections.Generic;
using BackendLibrary.UserInterface;

namespace BackendLibrary.Backend.ModelFolder.Billing
{
    public class BillCategory : SimpleTextElement
    {
        public BillCategory(int id, int priority, string name)
        {
            Id = id;
            Priority = priority;
            Text = name;
        }

        public int Id { get; }
        public int Priority { get; }
        public List<AbstractCard> Cards { get; set; }
    }
}
