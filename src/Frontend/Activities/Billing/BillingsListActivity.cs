/*
 * Lists bills in a RecyclerView through a nested ApplicationCardsAdapter subclass. The items come
 * from the backend's billings-list cards. Each bill row shows its name and total, and a click
 * returns the bill's id to the backend. The id travels from binding to click as a view tag, and
 * the adapter itself is the single click listener.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Billing;
using BackendLibrary.UserInterface;
using Frontend.Helpers;

namespace Frontend.Activities.Billing
{
    /// <summary>
    /// The bill categories, each followed by its bills.
    /// </summary>
    [Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait, ParentActivity = typeof(MainScreenActivity))]
    public class BillingsListActivity : BaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.billings_list);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = Engine.Instance.Billing.Header;
            _showPointsAction = false;

            var recyclerView = FindViewById<RecyclerView>(Resource.Id.billings_list_view);
            recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            recyclerView.SetAdapter(new BillingsAdapter());
        }

        private class BillingsAdapter : ApplicationCardsAdapter
        {
            /// <summary>
            /// The list uses the MainScreen screen type instead of a type of its own.
            /// </summary>
            public override ApplicationScreenType GetScreenType()
            {
                return ApplicationScreenType.MainScreen;
            }

            protected override IList<AdapterItem> GetAdapterItemList()
            {
                return ConvertToAdapterItems(LpBackend.Instance.GetBillingsListCards());
            }

            public override void ProceedWithCardTextElement(AdapterViewHolder viewHolder, IMainScreenElement element)
            {
                // The cast assumes every element bound here as a text card is a Bill. Any other
                // type throws InvalidCastException.
                var bill = (Bill)element;
                viewHolder.FindViewById<TextView>(Resource.Id.CardTextView).Text = bill.Name;
                viewHolder.FindViewById<TextView>(Resource.Id.CardPriceTextView).Text = bill.TotalVisiblePrice;
                // The tag lets the one shared listener tell rows apart. A recycled view gets its
                // tag overwritten on every bind, so it always holds the bill now shown.
                viewHolder.ItemView.SetTag(Resource.String.tag_service_field_key, bill.Id);
                viewHolder.ItemView.SetOnClickListener(this);
            }

            public override void OnClick(View v)
            {
                // The tag comes back as a Java object, so ToString and Convert.ToInt32 recover the
                // id: 17 becomes "17" and then 17.
                LpBackend.Instance.OnClickedBillOnBillingsListScreen(Convert.ToInt32(v.GetTag(Resource.String.tag_service_field_key).ToString()));
            }
        }
    }
}
