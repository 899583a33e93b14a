/*
 * Builds text in one StringBuilder. append adds a value as it is, and separatorFollows adds the
 * value and then the separator chosen at construction, a tab unless another char is given. Values
 * are formatted by StringBuilder.Append, so a double follows the current culture.
 * separatorFollows(3) followed by append("x") builds "3\tx", and built and toString return the
 * same text.
 */
using System;
using System.Text;

namespace SjisEuc
{
    /*

    This class handles appending strings with supplied separator, tab by default

    */

    class ComboAppend
    {
        private char separator;
        private StringBuilder combo;

        public ComboAppend()
        {

            separator = '\x0009';

            combo = new StringBuilder();
        }

        public ComboAppend(Char s)
        {

            this.separator = s;

            combo = new StringBuilder();
        }

        public String built()
        {
            return combo.ToString();
        }

        public String toString()
        {
            return combo.ToString();
        }

        /// <summary>
        /// A byte is written as its number, so 65 gives "65" and not 'A'.
        /// </summary>
        public void append(byte b)

        {
             combo.Append(b);
        }

        public void append(char c)

        {
             combo.Append(c);
        }

        public void append(double d)

        {
             combo.Append(d);
        }

        public void append(int n)

        {
             combo.Append(n);
        }

        public void append(String s)

        {
             combo.Append(s);
        }

        public void separatorFollows(byte b)

        {
            combo.Append(b);

            combo.Append(separator);
        }

        public void separatorFollows(char c)

        {
            combo.Append(c);

            combo.Append(separator);
        }

        public void separatorFollows(double d)

        {
            combo.Append(d);

            combo.Append(separator);
        }

        public void separatorFollows(int n)

        {
            combo.Append(n);

            combo.Append(separator);
        }

        public void separatorFollows(String s)

        {
            combo.Append(s);

            combo.Append(separator);
        }
    }
}
