/*
 * Stores up to 3072 strings in fixed slots, written and read by index through the two fieldsList
 * overloads.
 */
using System;

namespace SjisEuc
{
    class FieldsList
    {
        private const int FIELD_COUNT = 3072;

        private const String EMPTY = "";

        private String[] fields_list;

        public FieldsList()
        {
            fields_list = new String[FIELD_COUNT];
        }

        /// <summary>
        /// An in-range slot that was never written returns null. An index outside 0 to 3071 is
        /// reported to Error.handler; the getter then returns EMPTY and the setter drops the value.
        /// </summary>
        public String fieldsList(int i)
        {
            String s = EMPTY;
            try
            {
                s = fields_list[i];
            }
            catch (IndexOutOfRangeException e)
            {
                Error.handler(e.ToString());
            }
            return s;
        }

        public void fieldsList(String s, int i)
        {
            try
            {
                fields_list[i] = s;
            }
            catch (IndexOutOfRangeException e)
            {
                Error.handler(e.ToString());
            }
        }
    }
}
