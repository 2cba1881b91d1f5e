/*
 * Holds static game settings plus string helpers for currency, comma-grouped numbers and a
 * minutes-and-seconds clock capped at 99 minutes.
 */
using UnityEngine;

public class Global : MonoBehaviour {
    public static PublisherType en_publisher;

	//Toggable by the sound slider, this determines if the global audio manager controls the levels of the speakers
	public static bool b_sound = true;
	public static Difficulty difficulty;

	public static string GameCurrency(int ai_number) {
		return BigNumber(ai_number) + " T.";
	}

	public static string BigNumber(int ai_number) {
		return BigNumber("" + ai_number);
	}

	public static string BigNumber(float af_number) {
		return BigNumber("" + Mathf.RoundToInt(af_number));
	}

	/// <summary>
	/// Walks the digits right to left and puts a comma after every third one unless it was the
	/// last, so "1234567" becomes "1,234,567" and "123" stays "123".
	/// </summary>
	public static string BigNumber(string as_number) {
		string ls_number = string.Empty;
		int li_delimeter = 0;
		for (int i = 0; i < as_number.Length; i++) {
			ls_number = as_number.Substring(as_number.Length - 1 - i, 1) + ls_number;
			li_delimeter++;
			if (li_delimeter == 3 && i + 1 != as_number.Length) {
				li_delimeter = 0;
				ls_number = "," + ls_number;
			}
		}
		return ls_number;
	}

	/// <summary>
	/// 125 seconds gives 2 minutes and 5 seconds, so "0:02:05"; minutes above 99 are shown as 99.
	/// </summary>
	public static string GetTimeAsString(int ai_seconds) {
		int li_minutes = Mathf.FloorToInt((ai_seconds / 60));
		int li_seconds = ai_seconds - (li_minutes * 60);
		if (li_minutes > 99) {
			li_minutes = 99;
		}
		return "0:" + li_minutes.ToString("00") + ":" + li_seconds.ToString("00");
	}
}
