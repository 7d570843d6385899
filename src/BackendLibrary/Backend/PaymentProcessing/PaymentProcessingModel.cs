/*
 * Per-payment state shared by the payment tasks: flow type, amount, gift certificate item id and
 * the fetched saved cards.
 */
using System.Collections.Generic;
using BackendLibrary.Backend.ModelFolder.Billing;
using BackendLibrary.Backend.PaymentProcessing.Internal;
using BackendLibrary.Backend.PaymentProcessing.PaymentIntent;

namespace BackendLibrary.Backend.PaymentProcessing
{
    public class PaymentProcessingModel
    {
        private Bill _bill;

        public PaymentProcessingModel(PaymentIntentTask.PaymentProcessType type)
        {
            Type = type;
        }

        public PaymentIntentTask.PaymentProcessType Type { get; }
        public decimal Amount { get; set; }
        public int GiftCertificateItemId { get; set; }
        /// <summary>
        /// Starts empty, so Count checks work before any fetch.
        /// </summary>
        public List<BankCard> BankCards { get; set; } = new List<BankCard>();

        public Bill Bill
        {
            get { return _bill; }
            // Setting Bill also overwrites Amount with its TotalPaymentPrice, so the value must be
            // non-null. A later direct set of Amount can differ from the bill.
            set
            {
                _bill = value;
                Amount = (decimal)value.TotalPaymentPrice;
            }
        }
    }
}
