/*
 * Shows the main screen: a two-column grid of cards from MainScreenAdapter, and a navigation
 * drawer that the home button toggles. OnCreate wires the views once. Refresh runs on every
 * OnStart and on a main-screen content update; it reloads the cards and rebuilds the drawer's
 * labels and actions together. The drawer rows and _drawerActions are filled side by side, so a
 * clicked row's position is also the index of the action to run.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Utils.i18n;
using Frontend.Extensions;
using Frontend.Helpers;

namespace Frontend.Activities
{
    /// <summary>
    /// The cards in a 2-column grid, and the navigation drawer (opened by the home button).
    /// </summary>
    [Activity(Theme = "@style/SyveTorTheme", LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainScreenActivity : BaseActivity
    {
        private MainScreenAdapter _adapter;
        private DrawerLayout _drawer;
        private ListView _drawerList;
        /// <summary>
        /// Index i holds the action for drawer row i. Each Refresh replaces the whole list along
        /// with the drawer adapter.
        /// </summary>
        private List<Action> _drawerActions;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.main_screen);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _drawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            _drawerList = FindViewById<ListView>(Resource.Id.navigation_drawer_list);
            _drawerList.ItemClick += (sender, args) =>
            {
                // Reports the clicked row's text, closes the drawer, then runs that row's action.
                // Row 0's action is empty, so clicking it only closes the drawer.
                LpBackend.Instance.Analytics.SIDEBAR_ITEM_SELECTED(((NavigationDrawerAdapter)_drawerList.Adapter).GetItem(args.Position));
                _drawer.CloseDrawers();
                _drawerActions[args.Position]();
            };

            _adapter = new MainScreenAdapter();
            // Set before SetAdapter, because RecyclerView refuses to change stable ids once the
            // adapter has observers.
            _adapter.HasStableIds = true;
            var layoutManager = new GridLayoutManager(this, 2);
            // The lookup asks the same adapter for each position's view type: simple cards take
            // one of the two columns, and every other type takes both.
            layoutManager.SetSpanSizeLookup(new ApplicationCardsSpanSizeLookup(_adapter));
            var recyclerView = FindViewById<RecyclerView>(Resource.Id.main_cards_list);
            recyclerView.SetLayoutManager(layoutManager);
            recyclerView.AddItemDecoration(new ApplicationCardsItemDecorator(this));
            recyclerView.SetAdapter(_adapter);
        }

        protected override void OnStart()
        {
            base.OnStart();
            Refresh();
        }

        protected override void OnContentUpdated(Bundle bundle = null)
        {
            // Other update types are ignored, and a null bundle counts as none.
            if (bundle != null && bundle.GetInt("UPDATE_TYPE") == LpBackend.UpdateTypeMainScreen)
                Refresh();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId != Android.Resource.Id.Home)
                return base.OnOptionsItemSelected(item);
            if (_drawer.IsDrawerOpen(_drawerList))
                _drawer.CloseDrawers();
            else
                _drawer.OpenDrawer(_drawerList);
            return true;
        }

        private void Refresh()
        {
            _adapter.Update();

            var items = new List<string>();
            _drawerActions = new List<Action>();
            Action<string, Action> add = (text, action) =>
            {
                items.Add(text);
                _drawerActions.Add(action);
            };
            // Rows are built in this order: main, show menu and split order when the backend asks
            // for them, share, then tech support. For example, with only split order enabled the
            // rows are 0 main, 1 split order, 2 share, 3 tech support.
            add(I18N.NAVIGATION_MAIN, () => { });
            if (LpBackend.Instance.NeedToShowNavigationDrawerShowMenu())
                add(LpBackend.Instance.GetShowMenuCard().PreviewText, () => LpBackend.Instance.OnClickedCardOnMainScreen(LpBackend.Instance.GetShowMenuCard().Id));
            if (LpBackend.Instance.NeedToShowNavigationDrawerSplitOrder())
                add(LpBackend.Instance.GetSplitOrderCard().PreviewText, () => LpBackend.Instance.OnClickedCardOnMainScreen(LpBackend.Instance.GetSplitOrderCard().Id));
            add(I18N.NAVIGATION_SHARE_WITH_FRIEND, LpBackend.Instance.OnClickedShareWithFriend);
            add(I18N.NAVIGATION_TECHSUPPORT, () => ApplicationMessage.CreateCallToTechsupportMessage(null));
            _drawerList.Adapter = new NavigationDrawerAdapter(this, Resource.Layout.navigation_drawer_item, items);
        }
    }
}
