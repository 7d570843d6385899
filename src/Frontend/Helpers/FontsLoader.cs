/*
 * Loads Typefaces from the app's assets by file name and keeps each one in a static dictionary for
 * the life of the process. Later calls with the same name return the cached object, and the
 * context is used only on the first load. If creation throws a Java RuntimeException, the error is
 * logged and Typeface.Default is returned. That fallback is not cached, so the next call tries the
 * asset again. IconFontSymbols holds the one-character strings that callers put in text views
 * after setting the icon typeface.
 */
using System.Collections.Generic;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

using BackendLibrary;

namespace Frontend.Helpers
{
	class FontsLoader
	{
		/// <summary>
		/// Keyed by the exact file name string, so two spellings of one file load it twice.
		/// </summary>
		private static Dictionary<string, Typeface> loadedFonts = new Dictionary<string, Typeface>();

		public const string IconFontFilename = "icon_fonts.ttf";
		public const string CoinFontFilename = "coin_font.ttf";

		public static Typeface LoadTypeface(Context context, string typefaceFilename)
		{
			if (loadedFonts.ContainsKey (typefaceFilename))
				return loadedFonts [typefaceFilename];

			try
			{
				var typeface = Typeface.CreateFromAsset(context.Assets, typefaceFilename);

				// Stored only after creation succeeds.
				loadedFonts.Add(typefaceFilename, typeface);

				return typeface;
			}
			catch (Java.Lang.RuntimeException e)
			{
				BackendLibrary.LogFolder.LpLogger.LOG_E("For some reason can't make typeface " + e);
				// Callers cannot tell this fallback apart from a loaded font.
				return Typeface.Default;
			}
		}

		public class IconFontSymbols
		{
			public const string StarInBox = "A";
			public const string StarEmpty = "B";
			public const string StarFull = "C";
			public const string Home = "D";
			public const string TechSupport = "E";
			public const string Settings = "F";
			public const string Share = "G";
			public const string Info = "H";
			public const string Clock = "I";
			public const string Call = "J";
			public const string Point = "K";
			public const string FoundPosition = "L";
			public const string EmptyPosition = "M";
			public const string Metro = "N";
			public const string Calendar = "O";
			public const string Cart = "P";
			public const string More = "Q";
			public const string Globe = "R";
			public const string Back = "S";
			public const string Vk = "T";
			public const string Facebook = "U";
			public const string Instagram = "V";
			public const string Internet = "W";
			public const string Twitter = "X";
			public const string Sms = "Y";
			public const string QrCode = "Z";
			public const string Odnoklassniki = "a";
			public const string SettingsLight = "b";
			public const string PointLight = "c";
			public const string Alphabet = "d";
			public const string Pen = "e";
			public const string Headphones = "f";
			public const string HintHandFigures = "g";
			public const string HintHandQr = "h";
			public const string HintTalk = "i";
			public const string HintGift = "j";
			public const string HintGiftCoin = "k";
			public const string Cross = "l";
			public const string Foursquare = "m";
			public const string Tripadvisor = "n";
			public const string EmptyCart = "o";
			public const string Debug = "p";
			public const string SplitOrder = "q";
            public const string LetterI = "r";
            public const string ShowMenu = "s";
            public const string Search = "t";
            public const string AutoOrder = "u";
            public const string SuccessSign = "v";
            public const string Timer = "w";
            public const string SubIndicator = "x";

            /// <summary>
            /// QrOrder and Coin reuse the characters of QrCode and StarInBox.
            /// </summary>
            public const string QrOrder = "Z";
            public const string Coin = "A";
        }
    }
}
