/*
 * Card-number helpers with no shared state. LuhnCheck validates a full digit string by the Luhn
 * checksum. GetCardType sorts a card mask into a CardType by its first four digits.
 */
namespace BackendLibrary
{
    public static class LpBackendUtils
    {
        public enum CardType
        {
            Visa,
            MasterCard,
            Maestro,
            Unknown
        }

        public static bool LuhnCheck(string digits)
        {
            // Rejected up front because an empty loop would leave sum at 0, which passes the final
            // check.
            if (string.IsNullOrEmpty(digits))
                return false;

            int sum = 0;
            bool doubleIt = false;
            for (int i = digits.Length - 1; i >= 0; i--)
            {
                if (!char.IsDigit(digits[i]))
                    return false;

                int d = digits[i] - '0';
                // Every second digit from the right is doubled, and 9 is taken off a result above
                // 9. For example, 7 becomes 14 and then 5. The multiplication inside the condition
                // runs only when doubleIt is true.
                if (doubleIt && (d *= 2) > 9)
                    d -= 9;
                sum += d;
                doubleIt = !doubleIt;
            }
            return sum % 10 == 0;
        }

        /// <summary>
        /// Reads the payment system from the first digits of a mask like "4111 **** **** 1111".
        /// </summary>
        public static CardType GetCardType(string cardMask)
        {
            int prefix;
            // Spaces are removed and zeros appended, so masks under four characters still give
            // four: "5" gives "5000", which is Maestro. Non-digits in the first four places, as in
            // "51**", make TryParse fail and leave prefix at 0, which ends as Unknown.
            int.TryParse((cardMask.Replace(" ", "") + "0000").Substring(0, 4), out prefix);
            int twoDigits = prefix / 100;

            if (prefix / 1000 == 4)
                return CardType.Visa;
            // && binds tighter than ||, so either range matches. For example, 2300 is MasterCard,
            // and 5012 gives twoDigits 50, which is Maestro below.
            if (twoDigits >= 51 && twoDigits <= 55 || prefix >= 2221 && prefix <= 2720)
                return CardType.MasterCard;
            if (twoDigits == 50 || twoDigits >= 56 && twoDigits <= 69)
                return CardType.Maestro;
            return CardType.Unknown;
        }
    }
}
