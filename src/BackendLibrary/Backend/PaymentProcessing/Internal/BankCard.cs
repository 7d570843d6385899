/*
 * Holds one saved card from a bank-card element: its id attribute, 0 when missing, and its mask
 * attribute as given.
 */
using System;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.PaymentProcessing.Internal
{
    public class BankCard
    {
        public int BankCardId { get; }
        public string CardMask { get; }

        public BankCard(XElement e)
        {
            BankCardId = Convert.ToInt32(e.GetAttributeValue("id"));
            CardMask = e.GetAttributeValue("mask");
        }
    }
}
