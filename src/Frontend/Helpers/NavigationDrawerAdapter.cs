/*
 * Adapter for the navigation drawer list, where each row shows an icon glyph and the entry's
 * label. GetView reuses recycled rows through a ViewHolder stored as a keyed tag, so the two text
 * views are looked up only when a row is first inflated. On every bind, it sets the icon font and
 * the label, and it picks the glyph with GetIconByText. GetIconByText compares the label with
 * backend card preview texts and with localized navigation labels.
 */
using System;
using System.Collections.Generic;

using Java.Lang;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.OS;
using Android.Views;

using BackendLibrary;
using BackendLibrary.Utils.i18n;
using BackendLibrary.Frontend.Abstract;

using Frontend;
using Frontend.Activities;
using Frontend.Customviews;



namespace Frontend.Helpers
{
    class NavigationDrawerAdapter : ArrayAdapter<string>
    {
        private List<string> _list;
        private int _listItemLayoutId;

        public NavigationDrawerAdapter(Context context, int listItemLayoutId, IList<string> objects)
            : base(context, listItemLayoutId, objects)
        {
            // The cast requires objects to be a List<string>; any other IList throws
            // InvalidCastException here.
            this._list = (List<string>)objects;
            this._listItemLayoutId = listItemLayoutId;
        }

        // save the holder of ListIdemView
        private class ViewHolder : Java.Lang.Object
        {
            private TextView _icon;
            private TextView _name;

            public ViewHolder(TextView icon, TextView name)
            {
                this._icon = icon;
                this._name = name;
            }

            public TextView Icon
            {
                get { return _icon; }
            }

            public TextView Name
            {
                get { return _name; }
            }
        }

        // Make the holder of ListIdemView
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder viewHolder;
            if (convertView == null)
            {
                // attachToRoot is false because the list adds the row to parent itself.
                convertView = LayoutInflater.From(parent.Context).Inflate(_listItemLayoutId, parent, false);
                viewHolder = new ViewHolder(convertView.FindViewById<TextView>(Resource.Id.imageview), convertView.FindViewById<TextView>(Resource.Id.name));
                // Stored under a tag key, so the lookup in the else branch must use the same key.
                convertView.SetTag(Resource.Id.textviewContainer, viewHolder);
            }
            else
            {
                viewHolder = (ViewHolder)convertView.GetTag(Resource.Id.textviewContainer);
            }

            // Cheap after the first row, since FontsLoader returns its cached Typeface.
            var iconFont = FontsLoader.LoadTypeface(parent.Context, FontsLoader.IconFontFilename);

            viewHolder.Icon.SetTypeface(iconFont, TypefaceStyle.Normal);

            viewHolder.Icon.Text = GetIconByText(this._list[position]);
            viewHolder.Name.Text = this._list[position];

            return convertView;
        }

        private string GetIconByText(string text)
        {
            // Checked in order, so the first match wins. The two backend cards are checked first,
            // and only when the backend says they are shown; a card whose preview text equals,
            // say, NAVIGATION_MAIN gets its card icon instead of Home.
            if (LpBackend.Instance.NeedToShowNavigationDrawerSplitOrder() && text == LpBackend.Instance.GetSplitOrderCard().PreviewText)
                return FontsLoader.IconFontSymbols.SplitOrder;

            if (LpBackend.Instance.NeedToShowNavigationDrawerShowMenu() && text == LpBackend.Instance.GetShowMenuCard().PreviewText)
                return FontsLoader.IconFontSymbols.ShowMenu;

            if (I18N.NAVIGATION_MAIN.Equals(text))
                return FontsLoader.IconFontSymbols.Home;

            if (I18N.NAVIGATION_ABOUT_US.Equals(text))
                return FontsLoader.IconFontSymbols.Info;

            if (I18N.NAVIGATION_SHARE_WITH_FRIEND.Equals(text))
                return FontsLoader.IconFontSymbols.Share;

            if (I18N.NAVIGATION_SETTINGS.Equals(text))
                return FontsLoader.IconFontSymbols.Settings;

            if (I18N.NAVIGATION_TECHSUPPORT.Equals(text))
                return FontsLoader.IconFontSymbols.TechSupport;

            // Compared against the literal "Debug", not a localized label.
            if ("Debug".Equals(text))
                return FontsLoader.IconFontSymbols.Debug;

            // An unmatched label leaves the icon view empty.
            return "";
        }
    }
}
