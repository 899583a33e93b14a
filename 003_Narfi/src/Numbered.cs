using System;

namespace Narfi
{
	/// <summary>
	/// Splits a string into a non-digit prefix (f) and its run of trailing ASCII digits (s). For
	/// example "ab-12" gives f "ab-" and s "12". trimmed_sequence() can then split the prefix once
	/// more.
	/// </summary>
	class Numbered
	{
		const int NOT_CONVERTED = -1;
		const int NOT_FOUND = -1;
		const int TRIMMING = 1;
		const int FINAL = 0x7FFFFFFF;
		const string FINAL_TERM = "2147483647";

		const string N_0TO9 = "0123456789";

		bool trimmed;
		int a_length;
		int final;
		int non_number_length;
		int span;
		int trimmed_sequence_length;
		string f;
		string ft;
		string pt;
		string s;
		string st;

		/// <summary>
		/// Returns how many ASCII digits start the string: 0 for an empty string or a non-digit
		/// first character.
		/// </summary>
		int leadingNumbers (string full)
		{
			int full_length = full.Length;
			int i;
			for (i = 0; i < full_length; i ++) {
				string a_letter = full.Substring (i, 1);
				int letter_code = N_0TO9.IndexOf (a_letter);
				if (letter_code < 0) {
					break;	// when the character is not a number.
				}
			}
			return i;
		}
		/// <summary>
		/// Returns NOT_CONVERTED (-1) after reporting when s cannot become an int. That covers an
		/// empty string (no trailing digits) and digit runs above 2147483647, which overflow and
		/// fall to the general catch.
		/// </summary>
		int sequence_to_integer (string s)
		{
			int number = NOT_CONVERTED;
			try {
				number = Convert.ToInt32 (s);
			} catch (FormatException e) {
				Error.handler (e.ToString());
			} catch (Exception f) {
				Error.handler (f.ToString());
			}
			return number;
		}
		/// <summary>
		/// Counts the ASCII digits at the end of the string, scanning backwards. For "x2024" it
		/// returns 4, and for a string ending in a non-digit it returns 0.
		/// </summary>
		int trailingNumbers (string full)
		{
			int full_length = full.Length;
			int j, i;
			for (i = 0; i < full_length; i ++) {
				j = full_length - 1 - i;
				string a_letter = full.Substring (j, 1);
				int letter_code = N_0TO9.IndexOf (a_letter);
				if (letter_code < 0) {
					break;	// when the character is not a number.
				}
			}
			return i;
		}
		/// <summary>
		/// Drops the last character of the prefix (TRIMMING = 1) and splits what remains again. For
		/// f "x12-", pt is "x12", so st is "12" and ft is "x". Returns whether a second split was
		/// made. An empty prefix stays empty.
		/// </summary>
		public bool trimmed_sequence ()
		{
			trimmed_sequence_length = Math.Max (f.Length - TRIMMING, 0);
			pt = f.Substring (0, trimmed_sequence_length);
			// This local hides the field; the field span is only updated when digits are found.
			int span = trailingNumbers (pt);
			// There are no digits before the dropped character. Without a custom final, nothing is
			// trimmed.
			if (span == 0) {
				if (final == FINAL) {
					trimmed = false;
				}
				else {
					// With a custom final, the original digits move to st and the prefix to ft,
					// and s becomes the final value. For example, final 99 on "ab7" gives st "7"
					// and s "99".
					st = s;
					ft = f;
					s = final.ToString();
					trimmed = true;
				}
			}
			else {
				this.span = span;
				non_number_length = trimmed_sequence_length - span;
				st = pt.Substring (non_number_length);
				ft = pt.Substring (0, non_number_length);
				trimmed = true;
			}
			return trimmed;
		}
		public Numbered (string a)
		{
			trimmed = false;
			final = FINAL;
			// The field final keeps FINAL (int.MaxValue), which means no custom final was given.
			a_length = a.Length;
			span = trailingNumbers (a);
			non_number_length = a_length - span;
			s = a.Substring (non_number_length);
			f = a.Substring (0, non_number_length);
		}
		/// <summary>
		/// Same split as the one-argument constructor, but trimmed_sequence() puts this final value
		/// in s when the trimmed prefix has no trailing digits.
		/// </summary>
		public Numbered (string a, int final) {	// C#'s overloading functionality of the constructor
			trimmed = false;
			this.final = final;
			a_length = a.Length;
			span = trailingNumbers (a);
			non_number_length = a_length - span;
			s = a.Substring (non_number_length);
			f = a.Substring (0, non_number_length);
		}
		/// <summary>
		/// Returns the prefix of the second split once trimmed_sequence() succeeded, otherwise the
		/// prefix of the first split.
		/// </summary>
		public string parameter ()
		{
			if (trimmed) {
				return ft;	// the non-number prefix.
			}
			else {
				return f;	// the non-number prefix.
			}
		}
		/// <summary>
		/// Returns -1 when the string had no trailing digits, or after a custom final replaced s
		/// with an unparsable value.
		/// </summary>
		public int number ()
		{
			return sequence_to_integer (s);	// the last numbers in the given string.
		}
		/// <summary>
		/// Returns -1 unless trimmed_sequence() returned true.
		/// </summary>
		public int subnumber ()
		{
			int subnumber = NOT_CONVERTED;
			if (trimmed) {
				subnumber = sequence_to_integer (st);	// the last numbers in the trimmed string.
			}
			return subnumber;
		}
	}
}
