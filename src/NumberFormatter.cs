using UnityEngine;
using System;

public static class NumberFormatter
{
	#region Display format

	[Tooltip("See Script for more info on numbers and terms")]
	[Header("Text Display Settings")]
	private const int SmallNumberCuttoff = 1000000;

	public static string GetDisplayFormat (BigNum number, bool onlyGetNumber, bool shortName = false, int maxNumberOfDecimals = 3)
	{
		// If is small number (integer)
		if (number.IsSmallNumber () && number.GetSmallNumber () < SmallNumberCuttoff) {
			// Below 1000 the value keeps one decimal, so 12.34 shows as "12.3".
			if (number.GetSmallNumber () < 1000) {
				return number.GetSmallNumber ().ToString ("0.#"); // Round to one decimal for numbers below 1000
			}
			// Cast drops any fraction; 123456 formats as "123 456" with a space as the thousands
			// separator.
			return ((int)number.GetSmallNumber ()).ToString ("### ###"); // Add space as thousand separator
		}

		// Convert the value to its 10^x representation
		float percentIntoScale = number.value * Mathf.Pow (10, number.pow % 3);
		// Round the value to desired accuracy
		percentIntoScale = (float)Math.Round (percentIntoScale, maxNumberOfDecimals);
		if (onlyGetNumber) {
			return percentIntoScale.ToString ("0.###");
		}
		// Return a string with the value along with its SI measurement fetched from the localized file
		return percentIntoScale.ToString ("0.###") + " " + TextResource.GetString ("_ae" + Mathf.FloorToInt (number.pow / 3) * 3 + (shortName ? "s" : string.Empty));
	}

	/// <summary>
	/// Returns only the unit name matching GetDisplayFormat, empty for numbers shown in full.
	/// </summary>
	public static string GetDisplayPrefix (BigNum number, bool shortName = false)
	{
		// If is small number (integer)
		if (number.IsSmallNumber () && number.GetSmallNumber () < SmallNumberCuttoff) {
			return string.Empty;
		}

		// Return the SI measurement fetched from the localized file
		return TextResource.GetString ("_ae" + Mathf.FloorToInt (number.pow / 3) * 3 + (shortName ? "s" : string.Empty));
	}
	#endregion
}
