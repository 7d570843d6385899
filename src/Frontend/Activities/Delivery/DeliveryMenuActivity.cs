/*
 * Shows the delivery menu's top level as a two-column grid of category cards under a header
 * bearing the menu's name. It follows the same setup as the category screen: adapter, span lookup,
 * decorator, and a view pool pre-filled with one holder per card. It also tells the backend each
 * time the screen resumes. The nested adapter assigns stable ids that combine the item's view type
 * with its section Id, and sends tapped category ids to the backend. OnStart and cart-related
 * content updates refresh both the cart bar and the cards.
 */
using System;
using System.Collections.Generic;
using Android;
using Android.App;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.UserInterface;
using BackendLibrary.Utils;
using BackendLibrary.Utils.i18n;
using Frontend.Extensions;
using Frontend.Helpers;

namespace Frontend.Activities.Delivery
{
    [MetaData("android.support.PARENT_ACTIVITY", Value = "frontend.activities.MainScreenActivity")]
    [Activity (Theme = "@style/SyveTorTheme", LaunchMode = LaunchMode.SingleTask, ScreenOrientation = ScreenOrientation.Portrait, ParentActivity = typeof(MainScreenActivity))]
    public class DeliveryMenuActivity : BaseDelivery
    {
        /// <summary>
        /// Built in OnCreate; OnStart and OnContentUpdated use it, so both rely on OnCreate having
        /// run first.
        /// </summary>
        private DeliveryAdapter _adapter;

        protected override void OnCreate (Bundle bundle)
        {
            base.OnCreate (bundle);
            SetContentView (Resource.Layout.card_container);

            // The title shows only when this backend feature is active; otherwise the action bar
            // keeps its default title.
            if (LpBackend.Instance.IsFeatureActive("show-section-names-on-navigation-bar"))
            {
                SupportActionBar.Title = LpBackend.Instance.Menu.Header;
            }

            SupportActionBar.SetDisplayHomeAsUpEnabled (true);
			_showPointsAction = false;

			var recyclerView = FindViewById<RecyclerView>(Resource.Id.menu_cards_recycle_view);
            _adapter = new DeliveryAdapter();
            // Turned on before SetAdapter, as RecyclerView requires; the ids come from the
            // GetItemId override below.
            _adapter.HasStableIds = true;

            recyclerView.HasFixedSize = true;
            // Pool caps are keyed by view type, which here is a layout resource id: 1 title holder
            // and 20 simple-card holders.
            recyclerView.GetRecycledViewPool().SetMaxRecycledViews(Resource.Id.item_category_title, 1);
			recyclerView.GetRecycledViewPool().SetMaxRecycledViews(Resource.Id.item_square_card_simple, 20);

            var layoutManager = new GridLayoutManager(this, 2);

			layoutManager.SetSpanSizeLookup(new ApplicationCardsSpanSizeLookup(_adapter));

            recyclerView.SetLayoutManager(layoutManager);
            recyclerView.AddItemDecoration(new ApplicationCardsItemDecorator(this));
            recyclerView.SetAdapter(_adapter);

            // Creates a holder for each category card that has a view type and puts it in the pool
            // ahead of the first layout. Cards whose view id is -1 are skipped.
            var cards = LpBackend.Instance.GetMenuCategoriesCards();
            foreach (var card in cards)
            {
                RecyclerView.ViewHolder holder = null;

                var viewId = _adapter.GetViewIdByMainScreenElementType(card.GetScreenCardType(ApplicationScreenType.DeliveryMainMenuScreen));
                if (viewId != -1)
                {
                    holder = _adapter.CreateViewHolder(recyclerView, viewId);
                    recyclerView.GetRecycledViewPool().PutRecycledView(holder);
                }
            }

            InitCartBar();
            var drawable = Resources.GetDrawable(Resource.Drawable.delivery_header_bg) as BitmapDrawable;

            // A header bitmap over 2 px high gives the gradient background; otherwise the plain
            // colour is used.
            if (drawable != null && drawable.Bitmap.Height > 2)
            {
                FindViewById<Android.Views.ViewGroup>(Resource.Id.navigation_menu_container).SetBackgroundResource(Resource.Drawable.base_gradient_background);
            }
            else
            {
                FindViewById<Android.Views.ViewGroup>(Resource.Id.navigation_menu_container).SetBackgroundResource(Resource.Color.base_blue_grey_50_color);
            }
        }

        protected override void OnStart() {
            base.OnStart();
            // Repeated on each start so the cart label and categories reflect changes made while
            // the screen was hidden.
            UpdateCartBar();
            _adapter.Update();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Sent on every resume, including returns from a category screen, not only on first
            // display.
            LpBackend.Instance.OnNavigatedToDeliveryMenuScreen();
        }

        protected override void OnContentUpdated(Bundle bundle = null)
        {
            // Определяем в ответе тип обновления
            var updateType = -1;
            // A null bundle or missing key leaves -1, which matches no case, so nothing is
            // refreshed.
            if ((bundle != null) && (bundle.ContainsKey("UPDATE_TYPE")))
            {
                updateType = bundle.GetInt("UPDATE_TYPE");
            }
            switch (updateType)
            {
                case LpBackend.UpdateTypeCart:
                // Cart updates and update type 107 both refresh the cart bar and reload the
                // adapter's items.
                case 107:
                    // Если корзина параллельно обновилась - обновляем также и надпись в корзине на навигационной панели
                    UpdateCartBar();
                    _adapter.Update();
                    break;
            }
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // Up closes this activity directly and reports the item handled, so the base
                    // handler is skipped.
                    Finish();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        private class DeliveryAdapter : ApplicationCardsAdapter
        {
            protected override IList<AdapterItem> GetAdapterItemList() {
                return ConvertToAdapterItems(LpBackend.Instance.GetMenuCategoriesCards());
            }

            public override ApplicationScreenType GetScreenType()
            {
                return ApplicationScreenType.DeliveryMainMenuScreen;
            }

            /// <summary>
            /// Builds stable ids from the item's view type and its section Id: offset + Id × 10.
            /// For example, section Id 4 gives 45 for its title and 46 for a simple card. The four
            /// types without a section always get fixed ids 1, 2, 4 and 8. A position outside the
            /// list lands in the catch, and any unmatched type also returns -1.
            /// </summary>
            public override long GetItemId (int position)
            {
                try
                {
                    var item = _items [position];

                    switch (item.ItemType)
                    {
                        case Resource.Id.image_separator:
                            return 1;
                        case Resource.Id.action_links_container:
                            return 2;
                        case Resource.Id.section_links_container:
                            // The section-based cases expect DataItem to be an AbstractSection.
                            return 3 + ((item.DataItem as AbstractSection).Id * 10);
                        case Resource.Id.offer_separator:
                            return 4;
                        case Resource.Id.item_category_title:
                            return 5 + ((item.DataItem as AbstractSection).Id * 10);
                        case Resource.Id.item_square_card_simple:
                            return 6 + ((item.DataItem as AbstractSection).Id * 10);
                        case Resource.Id.bottom_separator:
                            return 7 + ((item.DataItem as AbstractSection).Id * 10);
                        case Resource.Id.item_button_load_sections:
                            return 8;
                    }
                }
                catch (ArgumentOutOfRangeException)
                {

                }

                return -1;
            }

            public override void ProceedWithSectionHeaderElement(AdapterViewHolder viewHolder, IMainScreenElement element)
            {
                // Репозиционируем информер о кнопке "Загрузить еще"
                var loadButton = viewHolder.FindViewById<Button>(Resource.Id.load_other_section_cards_button);
                loadButton.Visibility = Android.Views.ViewStates.Gone;

                // The header always shows the menu's own header text, whatever the element is.
                var headerText = LpBackend.Instance.Menu.Header;
                var headerTextView = viewHolder.FindViewById<TextView>(Resource.Id.section_header);
                headerTextView.Text = headerText;
            }

            public override void ProceedWithSimpleCardElement(AdapterViewHolder viewHolder, IMainScreenElement element)
            {
                var viewContainer = viewHolder.FindViewById<Android.Views.View>(Resource.Id.square_card_container);
                // Expects each simple card element on this screen to be a MenuCategory.
                var menuCategory = element as MenuCategory;
                PopulateCardContent(viewHolder, menuCategory, SectionRowWidth, CardImageHeight);
                // The category Id is stored as a tag so OnClick can pass it to the backend.
                viewContainer.SetTag(Resource.Id.key_card_key, menuCategory.Id);
                viewContainer.SetOnClickListener(this);
            }

            public override void OnClick (Android.Views.View v)
            {
                switch (v.Id)
                {
                    case Resource.Id.square_card_container:
                        // Parses the tag back to an int category Id for the backend, which decides
                        // what opens next.
                        LpBackend.Instance.OnClickedCategoryOnDeliveryMenuScreen(Convert.ToInt32(v.GetTag(Resource.Id.key_card_key).ToString()));
                        break;
                }
            }
        }
    }
}
