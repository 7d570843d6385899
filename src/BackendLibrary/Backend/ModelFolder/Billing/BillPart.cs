/*
 * A named, valued bill detail line. PriorityComparator orders parts ascending, so priority 1 sorts
 * before 2.
 */
namespace BackendLibrary.Backend.ModelFolder.Billing
{
    public class BillPart
    {
        public BillPart(string name, int priority, double value)
        {
            Name = name;
            Priority = priority;
            Value = value;
        }

        public string Name { get; }
        public int Priority { get; }
        public double Value { get; }

        public static int PriorityComparator(BillPart x, BillPart y) => x.Priority.CompareTo(y.Priority);
    }
}
