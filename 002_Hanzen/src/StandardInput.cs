/*
 * Processes standard input one line at a time. ComboAppend is a small string builder that can
 * follow each value with a separator, and StandardInput runs the counting, editing and removing
 * passes. Each pass picks the byte-width or the int-count Dividing constructor once from
 * field_count, then builds a new Dividing object per line and prints the line that unite rebuilds.
 * The editing and removing passes first load a SparseKana table from the SearchTable and return -1
 * if that fails; otherwise a pass returns 0, or -1 after an exception.
 */
using System;
using System.IO;
using System.Text;

namespace Hanzen
{
	class ComboAppend
	{
		/// <summary>
		/// The parameterless constructor sets this to a tab.
		/// </summary>
		private char separator;
		private StringBuilder combo;

		public ComboAppend()
		{
			separator   = '\t';
			combo       = new StringBuilder();
		}

		public ComboAppend(char s)
		{
			separator   = s;
			combo       = new StringBuilder();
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
		/// StringBuilder.Append(byte) writes the number in decimal, so a byte 65 adds "65", not A.
		/// </summary>
		public void append(byte b)
		{
			combo.Append( b );
		}
		public void append(char c)
		{
			combo.Append( c );
		}
		public void append(double d)
		{
			combo.Append( d );
		}
		public void append(int n)
		{
			combo.Append( n );
		}
		public void append(string s)
		{
			combo.Append( s );
		}

		/// <summary>
		/// Each separatorFollows overload appends the value and then the separator, which leaves a
		/// separator after the last value too.
		/// </summary>
		public void separatorFollows(byte b)
		{
			combo.Append( b );
			combo.Append( separator );
		}
		public void separatorFollows(char c)
		{
			combo.Append( c );
			combo.Append( separator );
		}
		public void separatorFollows(double b)
		{
			combo.Append( b );
			combo.Append( separator );
		}
		public void separatorFollows(int n)
		{
			combo.Append( n );
			combo.Append( separator );
		}
		public void separatorFollows(string s)
		{
			combo.Append( s );
			combo.Append( separator );
		}
	}

	class StandardInput
	{
		private const bool LISTED         = true;
		private const int ERROR_CODE      = -1;

		private bool combining_character;
		private bool remove_separators;

		private char separator;
		private int field_count;
		private SearchTable s;
		private string pattern;

		/// <summary>
		/// c is the field count from -f and also decides the field-width path: values up to 255
		/// use the byte-width Dividing constructors.
		/// </summary>
		public StandardInput(SearchTable searchTable, int c, char p, bool h, bool r)
		{
			s                   = searchTable;
			field_count         = c;
			separator           = p;
			combining_character = h;
			remove_separators   = r;
			Dividing fields     = new Dividing();
			pattern             = fields.supplying_bits( field_count );
		}

		public int standard_input_counting()
		{
			byte      width;
			int       countLine, normalCount;
			Dividing  piece;
			FieldsList fields_list;
			int      statusCode   = 0;

			try {
				// The first line's field count is the reference, and lines that split into a
				// different number of fields are printed; empty input returns -1. Here one
				// FieldsList is shared by every line's Dividing, unlike the other passes, which
				// make a new list per line.
				if( field_count <= 255 ) {
					width                = (byte)field_count;
					string line          = Console.ReadLine();
					if( line == null ) { return ERROR_CODE; }
					fields_list        = new FieldsList();
					piece              = new Dividing( fields_list, separator, width, remove_separators );
					normalCount        = piece.mapping_fields_list( line );
					while(true) {
						line          = Console.ReadLine();
						if( line == null ) { break; }
						piece = new Dividing( fields_list, separator, width, remove_separators );
						countLine   = piece.mapping_fields_list( line );
						if( countLine != normalCount ) {
							Console.WriteLine( piece.unite( line, LISTED ) );
						}
					}

				} else {
					string line          = Console.ReadLine();
					if( line == null ) { return ERROR_CODE; }
					fields_list        = new FieldsList();
					piece              = new Dividing( fields_list, field_count, separator, remove_separators );
					normalCount        = piece.mapping_fields_list( line );
					while(true) {
						line          = Console.ReadLine();
						if( line == null ) { break; }
						piece   = new Dividing( fields_list, field_count, separator, remove_separators );
						countLine     = piece.mapping_fields_list( line );
						if( countLine != normalCount ) {
							Console.WriteLine( piece.unite( line, LISTED ) );
						}
					}
				}

			} catch( IOException e ) {
				Error.handler( e.ToString() );
				statusCode = ERROR_CODE;

			} catch( Exception e ) {
				Error.handler( e.ToString() );
				statusCode = ERROR_CODE;
			}

			return statusCode;
		}

		public int standard_input_output(int edited_field_number)
		{
			byte      width;
			Dividing  piece;
			FieldsList fields_list;
			int      statusCode   = 0;
			string   line;
			SparseKana kana        = new SparseKana();

			// The kana table must load before any line is read; on failure the message goes to
			// both standard error and Error.handler and nothing is output.
			if( ! kana.setting( s ) ) {
				Console.Error.Write( "selecting(): " );
				Console.Error.WriteLine( "kana.setting(s)" );
				Error.handler( "selecting(): kana.setting(s)" );
				return ERROR_CODE;
			}

			try {
				if( field_count <= 255 ) {
					width   = (byte)field_count;
					while(true) {
						line          = Console.ReadLine();
						if( line == null ) { break; }
						// A new FieldsList and DividingEditing for each line keep one line's
						// fields from reaching the next, while the same kana table serves every
						// line.
						fields_list = new FieldsList();
						piece   = new DividingEditing( fields_list, separator, width, remove_separators, kana );
						// The count that editing returns is discarded; only unite's rebuilt line
						// is printed.
						piece.editing( line, edited_field_number );
						Console.WriteLine( piece.unite( line, LISTED ) );
					}
				} else {
					while(true) {
						line          = Console.ReadLine();
						if( line == null ) { break; }
						fields_list = new FieldsList();
						piece   = new DividingEditing( fields_list, field_count, separator, remove_separators, kana );
						piece.editing( line, edited_field_number );
						Console.WriteLine( piece.unite( line, LISTED ) );
					}
				}

			} catch( IOException e ) {
				Error.handler( e.ToString() );
				statusCode = ERROR_CODE;

			} catch( Exception e ) {
				Error.handler( e.ToString() );
				statusCode = ERROR_CODE;
			}

			return statusCode;
		}

		public int standard_input_removing(int edited_field_number)
		{
			byte      width;
			Dividing  piece;
			FieldsList fields_list;
			int      statusCode   = 0;
			string   line;
			SparseKana kana        = new SparseKana();

			if( ! kana.setting( s ) ) {
				Console.Error.Write( "selecting_removing(): " );
				Console.Error.WriteLine( "kana.setting(s)" );
				Error.handler( "selecting_removing(): kana.setting(s)" );
				return ERROR_CODE;
			}

			try {
				if( field_count <= 255 ) {
					width   = (byte)field_count;
					while(true) {
						line          = Console.ReadLine();
						if( line == null ) { break; }
						fields_list = new FieldsList();
						// Same loop as standard_input_output, with DividingRemoving in place of
						// DividingEditing.
						piece   = new DividingRemoving( fields_list, separator, width, remove_separators, kana );
						piece.editing( line, edited_field_number );
						Console.WriteLine( piece.unite( line, LISTED ) );
					}
				} else {
					while(true) {
						line          = Console.ReadLine();
						if( line == null ) { break; }
						fields_list = new FieldsList();
						piece   = new DividingRemoving( fields_list, field_count, separator, remove_separators, kana );
						piece.editing( line, edited_field_number );
						Console.WriteLine( piece.unite( line, LISTED ) );
					}
				}

			} catch( IOException e ) {
				Error.handler( e.ToString() );
				statusCode = ERROR_CODE;

			} catch( Exception e ) {
				Error.handler( e.ToString() );
				statusCode = ERROR_CODE;
			}

			return statusCode;
		}
	}
}
