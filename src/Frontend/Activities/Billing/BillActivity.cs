/*
 * Shows one bill, looked up by the BILL_ID intent extra: its name as the title, its number, three
 * balance lines, a line for each detail part, and the total. A single pay button hands that bill
 * to the backend. Every amount goes through Line, which uses the backend's payment formatting and
 * currency string.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.EngineFolder;
using Frontend.Customviews;

namespace Frontend.Activities.Billing
{
    /// <summary>
    /// The bill in BILL_ID: its number, balances, parts and total; pay.
    /// </summary>
    [Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait, ParentActivity = typeof(BillingsListActivity))]
    public class BillActivity : BaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.bill_screen);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            _showPointsAction = false;

            // The extra defaults to -1 when it is absent.
            var bill = LpBackend.Instance.GetBillById(Intent.GetIntExtra("BILL_ID", -1));
            SupportActionBar.Title = bill.Name;
            FindViewById<TextView>(Resource.Id.bill_number).Text = bill.BillNumberName + " " + bill.BillNumber;
            // The three balance lines always come first and the detail parts follow, all joined by
            // newlines below.
            var lines = new List<string>
            {
                Line(bill.BalancePreviousPeriodText, bill.BalancePreviousPeriodValue),
                Line(bill.BalanceCurrentPeriodText, bill.BalanceCurrentPeriodValue),
                Line(bill.CurrentBillText, bill.CurrentBillValue)
            };
            lines.AddRange(bill.Detalization.Select(part => Line(part.Name, part.Value)));
            FindViewById<TextView>(Resource.Id.bill_details).Text = string.Join("\n", lines);
            FindViewById<TextView>(Resource.Id.bill_total).Text = bill.TotalVisiblePrice;

            NavigationButtons = FindViewById<NavigationButtonsView>(Resource.Id.navigationButtons);
            // The delegate captures this bill object, so the click sends the bill being shown
            // rather than looking it up again.
            NavigationButtons.SetOneLongAccentButton(Engine.Instance.Billing.PaymentButtonName, delegate { LpBackend.Instance.OnClickedPayButtonOnBillScreen(bill); });
        }

        private static string Line(string text, double value)
        {
            // For example, text "Total" with value 12.5 gives "Total: ", then the formatted sum,
            // then the currency string, with no space before the currency.
            return text + ": " + LpBackend.Instance.FormatInputSumForPayment(value) + LpBackend.Instance.CurrencyString;
        }
    }
}
