/*
 * Maps a markup font name to a font asset file name. GetByMarkupRepresentation builds a new
 * instance on each call, with flags that tell which style suffixes the family's files carry; any
 * unknown name gets the same values as "standard". GetAssetsFileName appends "Bold", "Italic" and
 * "Regular" in that order, then ".ttf". Examples: "standard" with bold and italic gives
 * "Roboto-BoldItalic.ttf", and "light" with bold gives "Roboto-Light.ttf" because that family has
 * no bold flag.
 */
namespace Frontend.Helpers
{
	/// <summary>Maps font markup names to font asset files.</summary>
	class FontType
	{
        private string assetsRepresentation;
		private string markupRepresentation;
		private bool hasItalic;
		private bool hasBold;
		private bool hasBoldItalic;
		private bool hasStandAlone; // e.g. thin, can only have itself in any style, so the style regular must be hard coded

		/// <summary>
		/// No access modifier makes this constructor private, so instances come only from
		/// GetByMarkupRepresentation.
		/// </summary>
		FontType(string assetsRepresentation, string markupRepresentation, bool hasItalic, bool hasBold, bool hasBoldItalic, bool hasStandAlone)
		{
			this.assetsRepresentation = assetsRepresentation;
			this.markupRepresentation = markupRepresentation;
			this.hasItalic = hasItalic;
			this.hasBold = hasBold;
			this.hasBoldItalic = hasBoldItalic;
			this.hasStandAlone = hasStandAlone;
		}

		public static FontType GetByMarkupRepresentation(string markupRepresentation)
		{
			switch (markupRepresentation)
			{
				case "buttons":
					return new FontType("button_font", "buttons", false, false, false, true);

				case "delimiters":
					return new FontType("delimiter_font", "delimiters", false, false, false, true);

				case "black":
					return new FontType("Roboto-Black", "black", true, false, false, true);

				case "standard":
					return new FontType("Roboto-", "standard", true, true, true, false);

				case "light":
					return new FontType("Roboto-Light", "light", true, false, false, true);

				case "medium":
					return new FontType("Roboto-Medium", "medium", true, false, false, true);

				case "regular":
					return new FontType("Roboto-Regular", "regular", false, false, false, true);

				case "thin":
					return new FontType("Roboto-Thin", "thin", true, false, false, true);

				case "condensed":
					return new FontType("RobotoCondensed-", "condensed", true, true, true, false);

				case "condensed-light":
					return new FontType("RobotoCondensed-Light", "condensed-light", true, false, false, true);

				case "condensed-regular":
					return new FontType("RobotoCondensed-Regular", "condensed-regular", false, false, false, true);

				default:
					return new FontType("Roboto-", "standard", true, true, true, false);
			}
		}

		/// <summary>
		/// A requested style the family lacks is dropped. For example, "regular" with italic still
		/// gives "Roboto-Regular.ttf".
		/// </summary>
		public string GetAssetsFileName(bool isBold, bool isItalic)
		{
			var result = assetsRepresentation;

			if (isBold && hasBold)
			{
				result += "Bold";
			}

			if (isItalic && hasItalic)
			{
				result += "Italic";
			}

			// Only families whose base name ends in a dash get "Regular". For example, plain
			// "condensed" gives "RobotoCondensed-Regular.ttf", while a standalone name is used as
			// is.
			if ((!isItalic && !isBold) && !hasStandAlone) // if it's not Italic or not Bold, it should be regular, and some of our fonts are not standalone
			{
				result += "Regular";
			}

			result += ".ttf";

			return result;
		}
	}
}
