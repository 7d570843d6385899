using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.Utils.Messages
{
    public static class HintsCenter
    {
        public static bool IsShowingHintNow { get; set; }

        /// <summary>
        /// Shows the hint unless one is already up; the flag stays set until the digital code is
        /// requested or the hint is closed.
        /// </summary>
        public static void TryToShowDigitalQrCodeButtonHintOnLoyaltyCardScreen()
        {
            if (IsShowingHintNow)
                return;

            IsShowingHintNow = true;
            LpBackend.Instance.Frontend.ShowPopup(I18N.BC_VALIDATION_HINT);
        }
    }
}
