using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Narfi
{
	delegate string EditFunction (string field);

	/// <summary>
	/// Splits a line at the separator into a FieldsList, counted from slot 0, and joins the fields
	/// again. At most count fields are kept; with remove_separators a separator between double
	/// quotes does not split the line and is dropped, while the quotes stay.
	/// </summary>
	class Dividing
	{
		const char QUOTATION_MARK = '"';
		const string DECIMAL_NUMBER = "-?[0-9]+(\\.[0-9]+)?";
		const string INTEGER_NUMBER = "-?[0-9]+";

		protected int field_count;

		protected delegate int ByteFunction (int b);

		bool remove_separators;
		char separator;
		FieldsList fields_list;
		int count;
		string pattern;

		public Dividing ()
		{
		}
		public Dividing (FieldsList f, char s, byte c, bool r) : this (f, null, c, s, r)
		{
		}
		public Dividing (FieldsList f, int c, char s, bool r) : this (f, null, c, s, r)
		{
		}
		public Dividing (FieldsList f, string p, char s, byte c, bool r) : this (f, p, c, s, r)
		{
		}
		/// <summary>
		/// p holds one character a field, '1' keeping it in unite(line), '0' leaving it out.
		/// </summary>
		public Dividing (FieldsList f, string p, int c, char s, bool r)
		{
			fields_list = f;
			pattern = p;
			count = c;
			separator = s;
			remove_separators = r;
		}
		/// <summary>
		/// An empty line is one empty field; the fields after the count-th are left out.
		/// </summary>
		protected void smashed_to_pieces (string line)
		{
			bool quoted = false;
			StringBuilder field = new StringBuilder ();
			field_count = 0;
			foreach (char c in line) {
				if (remove_separators && c == QUOTATION_MARK) {
					quoted = !quoted;
				}
				else if (c == separator) {
					if (quoted) {
						continue;
					}
					if (field_count >= count) {
						return;
					}
					fields_list.fieldsList (field.ToString(), field_count++);
					field.Clear ();
					continue;
				}
				field.Append (c);
			}
			if (field_count < count) {
				fields_list.fieldsList (field.ToString(), field_count++);
			}
		}
		public int mapping_fields_list (string line)
		{
			smashed_to_pieces (line);
			return field_count;
		}
		/// <summary>
		/// Joins the fields as they stand in the list when listed, after splitting line otherwise.
		/// </summary>
		public string unite (string line, bool listed)
		{
			if (!listed) {
				smashed_to_pieces (line);
			}
			StringBuilder united = new StringBuilder ();
			for (int i = 0; i < field_count; i++) {
				if (i > 0) {
					united.Append (separator);
				}
				united.Append (fields_list.fieldsList (i));
			}
			return united.ToString();
		}
		/// <summary>
		/// Joins the fields that the pattern keeps, or all of them when there is no pattern.
		/// </summary>
		public string unite (string line)
		{
			smashed_to_pieces (line);
			StringBuilder united = new StringBuilder ();
			bool first = true;
			for (int i = 0; i < field_count; i++) {
				if (pattern != null && (i >= pattern.Length || pattern [i] != '1')) {
					continue;
				}
				if (!first) {
					united.Append (separator);
				}
				united.Append (fields_list.fieldsList (i));
				first = false;
			}
			return united.ToString();
		}
		public string reverse_unite (string line)
		{
			smashed_to_pieces (line);
			StringBuilder united = new StringBuilder ();
			for (int i = field_count - 1; i >= 0; i--) {
				united.Append (fields_list.fieldsList (i));
				if (i > 0) {
					united.Append (separator);
				}
			}
			return united.ToString();
		}
		/// <summary>
		/// Splits the line and changes nothing; subclasses edit field field_number (from 1).
		/// </summary>
		public virtual int editing (string line, int field_number)
		{
			smashed_to_pieces (line);
			return field_count;
		}
		/// <summary>
		/// Replaces field field_number (from 1) with f(field); a number outside 1..field_count
		/// changes nothing.
		/// </summary>
		protected void vector_to_array_editing (EditFunction f, int field_number)
		{
			if (field_number >= 1 && field_number <= field_count) {
				fields_list.fieldsList (f (fields_list.fieldsList (field_number - 1)), field_number - 1);
			}
		}
		/// <summary>
		/// Walks the field's code page 932 bytes: a lead byte and the byte after it are copied
		/// together, and every other byte becomes what f gives, or is dropped when f gives -1.
		/// </summary>
		protected string editing_bytes (string field, ByteFunction f)
		{
			Encoding shift_jis = Encoding.GetEncoding (932);
			byte[] c = shift_jis.GetBytes (field);
			byte[] edited = new byte [c.Length];
			int point = 0;
			for (int j = 0; j < c.Length; j++) {
				if (((c [j] >= 0x81 && c [j] <= 0x9f) || (c [j] >= 0xe0 && c [j] <= 0xfc)) && j + 1 < c.Length) {
					edited [point++] = c [j++];
					edited [point++] = c [j];
				}
				else {
					int b = f (c [j]);
					if (b >= 0) {
						edited [point++] = (byte)b;
					}
				}
			}
			return shift_jis.GetString (edited, 0, point);
		}
		/// <summary>
		/// The first number of the field: "約12.5kg" gives 12.5, "-3.75" gives -3.75, "abc" gives "".
		/// </summary>
		public int extracting_decimal_from_field (string line, int field_number)
		{
			smashed_to_pieces (line);
			vector_to_array_editing (new EditFunction (decimal_number), field_number);
			return field_count;
		}
		/// <summary>
		/// The first integer of the field: "約12.5kg" gives 12, "-3.75" gives -3.
		/// </summary>
		public int extracting_integer_from_field (string line, int field_number)
		{
			smashed_to_pieces (line);
			vector_to_array_editing (new EditFunction (integer_number), field_number);
			return field_count;
		}
		string decimal_number (string field)
		{
			return Regex.Match (field, DECIMAL_NUMBER).Value;
		}
		string integer_number (string field)
		{
			return Regex.Match (field, INTEGER_NUMBER).Value;
		}
		/// <summary>
		/// count characters '1'.
		/// </summary>
		public string supplying_bits (int count)
		{
			return new string ('1', count);
		}
		/// <summary>
		/// count characters, '1' at positions start..after (from 1), '0' elsewhere: (4, 2, 3) gives
		/// "0110".
		/// </summary>
		public string surge_of_set_bits (int count, int start, int after)
		{
			StringBuilder bits = new StringBuilder (count);
			for (int i = 1; i <= count; i++) {
				bits.Append (i >= start && i <= after ? '1' : '0');
			}
			return bits.ToString();
		}
	}
}
