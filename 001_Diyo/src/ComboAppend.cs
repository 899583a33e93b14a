/*
 * Builds one line of text field by field in a StringBuilder: each separatorFollows call appends a
 * value and then the separator, and a closing append call adds the last value with nothing after
 * it. Both built and toString return everything appended so far, and nothing is ever cleared.
 */
using System.Text;

namespace Diyo
{
    class ComboAppend
    {
        char separator;
        StringBuilder combo;
        /// <summary>
        /// The default separator is a tab, so the fields come out tab-separated.
        /// </summary>
        public ComboAppend()
        {
            separator = '\t';
            combo     = new StringBuilder();
        }
        public ComboAppend(char s)
        {
            separator = s;
            combo     = new StringBuilder();
        }
        public string built()
        {
            return combo.ToString();
        }
        public string toString()
        {
            return combo.ToString();
        }
        /// <summary>
        /// A byte goes in as its decimal number, so the byte 65 adds the two characters "65",
        /// whereas append('A') adds one character.
        /// </summary>
        public void append(byte b)
        {
            combo.Append(b);
        }
        public void append(char   c)
        {
            combo.Append(c);
        }
        public void append(double d)
        {
            combo.Append(d);
        }
        public void append(int    n)
        {
            combo.Append(n);
        }
        public void append(string s)
        {
            combo.Append(s);
        }
        public void separatorFollows(byte b)
        {
            combo.Append(b);
            combo.Append(separator);
        }
        public void separatorFollows(char   c)
        {
            combo.Append(c);
            combo.Append(separator);
        }
        public void separatorFollows(double d)
        {
            combo.Append(d);
            combo.Append(separator);
        }
        public void separatorFollows(int    n)
        {
            combo.Append(n);
            combo.Append(separator);
        }
        public void separatorFollows(string s)
        {
            combo.Append(s);
            combo.Append(separator);
        }
    }
}
