using BackendLibrary;
using Frontend.Customviews;

namespace Frontend.Activities.Delivery
{
    /// <summary>
    /// The delivery screens: the navigation panel of card_container shows the cart (items and sum).
    /// </summary>
    public class BaseDelivery : BaseActivity
    {
        protected void InitCartBar()
        {
            NavigationButtons = FindViewById<NavigationButtonsView>(Resource.Id.navigationButtons);
            NavigationButtons.PriceContainer.Visibility = Android.Views.ViewStates.Visible;
        }

        protected void UpdateCartBar()
        {
            var menu = LpBackend.Instance.Menu;
            NavigationButtons.SetCardPrice(false, menu.GetOrderCount() + " / "
                + LpBackend.Instance.FormatInputSumForPayment((double)menu.GetOrderSum()) + LpBackend.Instance.CurrencyString);
        }
    }
}
