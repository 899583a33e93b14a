/*
 * Holds one line's fields in a fixed array of 3 * 1024 = 3072 slots, read and written by index. An
 * index outside 0 to 3071 goes to Error.handler: a read then returns "", and a write does nothing.
 */
using System;

namespace Narfi
{
	class FieldsList
	{
		const string EMPTY = "";
		const int FIELD_COUNT = 3 * 1024;
		string[] fields_list;
		public FieldsList ()
		{
			fields_list = new string[FIELD_COUNT];
		}
		public string fieldsList (int i)
		{
			string fields = EMPTY;
			try {
				fields = fields_list [i];
			} catch (IndexOutOfRangeException e) {
				Error.handler (e.ToString());
			}
			return fields;
		}
		public void fieldsList (string s, int i)
		{
			try {
				fields_list [i] = s;
			} catch (IndexOutOfRangeException e) {
				Error.handler (e.ToString());
			}
		}
	}
}
