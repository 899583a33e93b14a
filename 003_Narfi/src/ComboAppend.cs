/*
 * Collects text in a StringBuilder, either bare or with a fixed separator character after each
 * value, and returns the whole text through built or toString.
 */
using System.Text;

namespace Narfi
{
    class ComboAppend
    {
		/// <summary>
		/// Fixed at construction: a tab unless another character is given.
		/// </summary>
		char separator;
		StringBuilder combo;
		public ComboAppend ()
		{
			separator = '\t';	// initial (default) value.
			combo = new StringBuilder ();
		}
		public ComboAppend (char s)
		{
			separator = s;
			combo = new StringBuilder ();
		}
		public string built ()
		{
			return combo.ToString();
		}
		public string toString ()
		{
			return combo.ToString();
		}
		public void append (byte b)
		{
			combo.Append (b);
		}
		public void append (char c)
		{
			combo.Append (c);
		}
		public void append (double d)
		{
			combo.Append (d);
		}
		public void append (int n)
		{
			combo.Append (n);
		}
		public void append (string s)
		{
			combo.Append (s);
		}
		/// <summary>
		/// Adds the value and then the separator, so the text always ends with a separator. For 'a'
		/// then 'b' with '\n' it is "a\nb\n".
		/// </summary>
		public void separatorFollows (byte b)
		{
			combo.Append (b);
			combo.Append (separator);
		}
		public void separatorFollows (char c)
		{
			combo.Append (c);
			combo.Append (separator);
		}
		public void separatorFollows (double d)
		{
			combo.Append (d);
			combo.Append (separator);
		}
		public void separatorFollows (int n)
		{
			combo.Append (n);
			combo.Append (separator);
		}
		public void separatorFollows (string s)
		{
			combo.Append (s);
			combo.Append (separator);
		}
	}
}
