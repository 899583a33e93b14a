using System;
using System.Text;

namespace Hanzen
{
	delegate string EditFunction(string field);

	/// <summary>
	/// Splits a line at the separator into a FieldsList, counted from slot 0, and joins the fields
	/// again. At most count fields are kept; with remove_separators a separator between double
	/// quotes does not split the line and is dropped, while the quotes stay.
	/// </summary>
	class Dividing
	{
		private const char QUOTATION_MARK = '"';

		protected int field_count;

		private bool remove_separators;
		private char separator;
		private FieldsList fields_list;
		private int count;

		public Dividing()
		{
		}

		public Dividing(FieldsList f, char s) : this( f, 0, s, false )
		{
		}

		public Dividing(FieldsList f, char s, byte c, bool r) : this( f, c, s, r )
		{
		}

		public Dividing(FieldsList f, int c, char s, bool r)
		{
			fields_list        = f;
			count              = c;
			separator          = s;
			remove_separators  = r;
		}

		/// <summary>
		/// An empty line is one empty field; the fields after the count-th are left out.
		/// </summary>
		protected void smashed_to_pieces(string line)
		{
			bool quoted         = false;
			StringBuilder field = new StringBuilder();
			field_count         = 0;
			foreach( char c in line ) {
				if( remove_separators && c == QUOTATION_MARK ) {
					quoted = !quoted;
				} else if( c == separator ) {
					if( quoted ) {
						continue;
					}
					if( field_count >= count ) {
						return;
					}
					fields_list.fieldsList( field.ToString(), field_count++ );
					field.Clear();
					continue;
				}
				field.Append( c );
			}
			if( field_count < count ) {
				fields_list.fieldsList( field.ToString(), field_count++ );
			}
		}

		public int mapping_fields_list(string line)
		{
			smashed_to_pieces( line );
			return field_count;
		}

		/// <summary>
		/// Joins the fields as they stand in the list when listed, after splitting line otherwise.
		/// </summary>
		public string unite(string line, bool listed)
		{
			if( !listed ) {
				smashed_to_pieces( line );
			}
			StringBuilder united = new StringBuilder();
			for( int i = 0; i < field_count; i++ ) {
				if( i > 0 ) {
					united.Append( separator );
				}
				united.Append( fields_list.fieldsList( i ) );
			}
			return united.ToString();
		}

		/// <summary>
		/// Splits the line and changes nothing; subclasses edit field field_number (from 1).
		/// </summary>
		public virtual int editing(string line, int field_number)
		{
			smashed_to_pieces( line );
			return field_count;
		}

		/// <summary>
		/// Replaces field field_number (from 1) with f(field); a number outside 1..field_count
		/// changes nothing.
		/// </summary>
		protected void vector_to_array_editing(EditFunction f, int field_number)
		{
			if( field_number >= 1 && field_number <= field_count ) {
				fields_list.fieldsList( f( fields_list.fieldsList( field_number - 1 ) ), field_number - 1 );
			}
		}

		/// <summary>
		/// count characters '1'.
		/// </summary>
		public string supplying_bits(int count)
		{
			return new string( '1', count );
		}

		/// <summary>
		/// Puts each entry of line, followed by joiner and extra, into the list and returns how
		/// many there are. A null or empty line, such as an unset Path, gives 0.
		/// </summary>
		public int complementing_fields_list(string line, string extra, char joiner)
		{
			if( line == null || line.Length == 0 ) {
				return 0;
			}
			string[] entries = line.Split( separator );
			for( int k = 0; k < entries.Length; k++ ) {
				fields_list.fieldsList( entries[ k ] + joiner + extra, k );
			}
			return entries.Length;
		}
	}
}
