/*
 * Builds a "payment-intent" request from the payment model and either a bound card or raw card
 * details.
 */
using System.Globalization;
using BackendLibrary.Backend.PaymentProcessing;
using BackendLibrary.Backend.PaymentProcessing.Internal;
using BackendLibrary.Backend.PaymentProcessing.PaymentIntent;

namespace BackendLibrary.Backend.Network.Requests
{
    public class PaymentIntentRequest : Request
    {
        private readonly PaymentProcessingModel _model;
        private readonly BankCard _boundCard;
        private readonly string _cvv;
        private readonly string _pan;
        private readonly int _expMonth;
        private readonly int _expYear;
        private readonly bool _remember;

        public PaymentIntentRequest(PaymentProcessingModel model, BankCard boundCard, string cvv, string pan,
            int expMonth, int expYear, bool remember) : base("payment-intent")
        {
            _model = model;
            _boundCard = boundCard;
            _cvv = cvv;
            _pan = pan;
            _expMonth = expMonth;
            _expYear = expYear;
            _remember = remember;
        }

        public override void Generate()
        {
            StartRequest();
            // Only BuyCertificate maps to "buy-certificate"; any other type is sent as
            // "public-utilities".
            WriteAttribute("payment-type", _model.Type == PaymentIntentTask.PaymentProcessType.BuyCertificate ? "buy-certificate" : "public-utilities");
            // Two fixed decimals with the invariant culture: 1500 becomes "1500.00", 99.999
            // becomes "100.00".
            WriteAttribute("amount", _model.Amount.ToString("0.00", CultureInfo.InvariantCulture));
            // The bill number is only written when a bill is attached to the model.
            if (_model.Bill != null)
            {
                WriteAttribute("bill-number", _model.Bill.BillNumber);
            }
            // An item id of 0 means no certificate item, so the attribute is left out.
            if (_model.GiftCertificateItemId != 0)
            {
                WriteAttribute("gift-certificate-item-id", _model.GiftCertificateItemId);
            }
            // A bound card is sent by its id alone; otherwise remember, pan, cvv and expiry are
            // sent, never both forms.
            if (_boundCard != null)
            {
                WriteAttribute("bank-card-id", _boundCard.BankCardId);
            }
            else
            {
                // Written as lowercase text because bool.ToString would give "True" or "False".
                WriteAttribute("remember", _remember ? "true" : "false");
                WriteCDataElement("pan", _pan);
                WriteCDataElement("cvv", _cvv);
                Writer.WriteStartElement("expiry");
                // Month and year are attributes of a nested "expiry" element closed just after.
                WriteAttribute("month", _expMonth);
                WriteAttribute("year", _expYear);
                Writer.WriteEndElement();
            }
            EndRequest();
        }
    }
}
