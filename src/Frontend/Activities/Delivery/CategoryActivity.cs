/*
 * Shows the dishes of one delivery-menu category as a two-column grid of cards, with the cart bar
 * kept up to date. OnCreate reads the category id from the intent and closes the screen if no
 * category matches it. It then wires the nested adapter to a RecyclerView and pre-fills the view
 * pool with one holder per card. OnStart and OnContentUpdated re-read backend data through the
 * adapter's Update and refresh the cart bar. Card taps carry the card Id, stored as a view tag,
 * back to the backend.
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
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.UserInterface;
using BackendLibrary.Utils;
using BackendLibrary.Utils.i18n;
using Frontend.Extensions;
using Frontend.Helpers;

namespace Frontend.Activities.Delivery
{
    [Activity (Theme = "@style/SyveTorTheme", LaunchMode = LaunchMode.SingleTask, ScreenOrientation = ScreenOrientation.Portrait, ParentActivity = typeof(DeliveryMenuActivity))]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "frontend.activities.DeliveryMenuActivity")]			
    public class CategoryActivity : BaseDelivery
    {
        /// <summary>
        /// Created in OnCreate and reused by OnStart and OnContentUpdated, so those two callbacks
        /// rely on OnCreate having run past the early Finish.
        /// </summary>
        private DeliveryCategoryAdapter _adapter;

        /// <summary>
        /// Category resolved from the intent id; only its HeaderText is used here, for the action
        /// bar title.
        /// </summary>
        private MenuCategory _category;

        protected override void OnCreate (Bundle bundle)
        {
            base.OnCreate (bundle);
            SetContentView (Resource.Layout.card_container);
            SupportActionBar.SetDisplayHomeAsUpEnabled (true);
			_showPointsAction = false;

            // Falls back to -1 when the extra is missing; if the lookup then returns null, the
            // screen closes below.
            var menuCategoryId = Intent.GetIntExtra("DELIVERY_CATEGORY_ID", -1);
            _category = MenuCategory.FindCategoryById(menuCategoryId);
            // Если категория, по какой-то причине, не найдена - выходим из экрана
            if (_category == null)
            {
                Finish();
                // Without this return the rest of OnCreate would dereference the null _category.
                return;
            }

            if (LpBackend.Instance.IsFeatureActive("show-section-names-on-navigation-bar"))
            {
                SupportActionBar.Title = _category.HeaderText;
            }

            var recyclerView = FindViewById<RecyclerView>(Resource.Id.menu_cards_recycle_view);
            // The category id becomes the adapter's ElementsPackId, which GetAdapterItemList casts
            // back to int to fetch the cards.
            _adapter = new DeliveryCategoryAdapter(menuCategoryId);
            // RecyclerView requires stable ids to be switched on before the adapter is attached,
            // so this must stay ahead of SetAdapter.
            _adapter.HasStableIds = true;

            recyclerView.HasFixedSize = true;
            // View types are layout resource ids, so the pool caps use those ids: one spare title
            // holder and up to 20 simple-card holders.
            recyclerView.GetRecycledViewPool().SetMaxRecycledViews(Resource.Id.item_category_title, 1);
            recyclerView.GetRecycledViewPool().SetMaxRecycledViews(Resource.Id.item_square_card_simple, 20);

            var layoutManager = new GridLayoutManager(this, 2);

            // The span lookup asks the adapter which items span both columns of the 2-column grid.
            layoutManager.SetSpanSizeLookup(new ApplicationCardsSpanSizeLookup(_adapter));

            recyclerView.SetLayoutManager(layoutManager);
            recyclerView.AddItemDecoration(new ApplicationCardsItemDecorator(this));
            recyclerView.SetAdapter(_adapter);

            // Pre-warms the recycled view pool. A holder is built for every card that maps to a
            // view type, so the first layout pass can reuse holders instead of inflating them; the
            // pool drops holders beyond the caps set above.
            var cards = LpBackend.Instance.GetMenuItemsCards(menuCategoryId);

            foreach (var card in cards)
            {
                RecyclerView.ViewHolder holder = null;

                var viewId = _adapter.GetViewIdByMainScreenElementType(card.GetScreenCardType(ApplicationScreenType.DeliveryCategoryScreen));
                // -1 means the card's screen type has no view here, so no holder is made for it.
                if (viewId != -1)
                {
                    holder = _adapter.CreateViewHolder(recyclerView, viewId);
                    recyclerView.GetRecycledViewPool().PutRecycledView(holder);
                }
            }

            InitCartBar();
            var drawable = Resources.GetDrawable(Resource.Drawable.delivery_header_bg) as BitmapDrawable;
            // A header bitmap taller than 2 px selects the gradient background; a missing or tiny
            // bitmap falls back to the plain colour.
            if (drawable != null && drawable.Bitmap.Height > 2)
            {
                FindViewById<Android.Views.ViewGroup>(Resource.Id.navigation_menu_container).SetBackgroundResource(Resource.Drawable.base_gradient_background);
            }
            else
            {
                FindViewById<Android.Views.ViewGroup>(Resource.Id.navigation_menu_container).SetBackgroundResource(Resource.Color.base_blue_grey_50_color);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Runs on every return to the screen, so cart and card contents catch up with changes
            // made on other screens.
            UpdateCartBar();
            _adapter.Update();
        }

        protected override void OnContentUpdated(Bundle bundle)
        {
            // Redraws the current items on every update, whatever its type.
            _adapter.NotifyDataSetChanged();

            // Определяем в ответе тип обновления
            var updateType = -1;
            // With a null bundle or no UPDATE_TYPE key, updateType stays -1, matches no case, and
            // only the redraw above takes effect.
            if ((bundle != null) && (bundle.ContainsKey("UPDATE_TYPE")))
            {
                updateType = bundle.GetInt("UPDATE_TYPE");
            }

            switch (updateType)
            {
                case LpBackend.UpdateTypeCart:
                // Both cart updates and update type 108 refresh the cart bar and re-read the
                // cards.
                case 108:
                    // Если корзина параллельно обновилась - обновляем также и надпись в корзине на навигационной панели
                    UpdateCartBar();
                    _adapter.Update();
                    break;
            }
        }

        /// <summary>
        /// Binds cards of the category given at construction, reporting the delivery-category
        /// screen type so cards pick their layout for this screen.
        /// </summary>
        private class DeliveryCategoryAdapter : ApplicationCardsAdapter
        {
            public DeliveryCategoryAdapter(object elementsPackId = null)
                : base(elementsPackId)
            {
            }

            protected override IList<AdapterItem> GetAdapterItemList()
            {
                // The cast expects ElementsPackId to hold a boxed int; CategoryActivity always
                // passes the category id.
                return ConvertToAdapterItems(LpBackend.Instance.GetMenuItemsCards((int)ElementsPackId));
            }

            public override ApplicationScreenType GetScreenType()
            {
                return ApplicationScreenType.DeliveryCategoryScreen;
            }

            public override void ProceedWithSectionHeaderElement(AdapterViewHolder viewHolder, IMainScreenElement element)
            {
                // Репозиционируем информер о кнопке "Загрузить еще"
                var loadButton = viewHolder.FindViewById<Button>(Resource.Id.load_other_section_cards_button);
                // The load-more button in the section header is never shown on this screen.
                loadButton.Visibility = Android.Views.ViewStates.Gone;

                // Expects the header element to be a MenuCategory.
                var headerText = (element as MenuCategory).HeaderText;
                var headerTextView = viewHolder.FindViewById<TextView>(Resource.Id.section_header);
                headerTextView.Text = headerText;
            }

            public override void ProceedWithSimpleCardElement(AdapterViewHolder viewHolder, IMainScreenElement element)
            {
                var viewContainer = viewHolder.FindViewById<Android.Views.View>(Resource.Id.square_card_container);
                var menuCard = element as MenuCard;
                PopulateCardContent(viewHolder, menuCard, SectionRowWidth, CardImageHeight);
                // Stores the card Id on the container so OnClick can read it back.
                viewContainer.SetTag(Resource.Id.key_card_key, menuCard.Id);
                viewContainer.SetOnClickListener(this);
            }

            public override void OnClick (Android.Views.View v)
            {
                switch (v.Id)
                {
                    case Resource.Id.square_card_container:
                        // The tag is turned to text and parsed, so the backend gets the card Id as
                        // an int.
                        LpBackend.Instance.OnClickedMenuItemOnDeliveryCategoryScreen(Convert.ToInt32(v.GetTag(Resource.Id.key_card_key).ToString()));
                        break;
                }
            }
        }
    }
}
