using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace Hanzen
{
	/// <summary>
	/// Holds the kana table: the two code page 932 bytes of the full-width form of each half-width
	/// katakana, at offset code*3 + place.
	/// </summary>
	class SparseKana
	{
		delegate string OpenCloseFunction(string name);

		private const byte ERROR_CODE        = 0xff;
		private const int FINAL_LINE         = 11;
		private const int RECORD_SIZE        = 4;
		private const int SEARCH_COUNT       = 5;
		private const int SEARCH_COUNT_1     = SEARCH_COUNT - 1;
		private const int SPARSE_SIZE        = 3;
		private const string C_HANZEN        = @"C:\hanzenCS\";
		private const string EMPTY           = "";
		private const string SETTING_TEXT    = "hanzense.txt";
		private const string YEN             = @"\";

		private byte[] sparse = new byte[ 256 * SPARSE_SIZE ];

		/// <summary>
		/// Finds the table in five places, in order: the installed directory, the current
		/// directory, the Path, beside the program, and line 11 of hanzense.txt; with priority only
		/// the last. Returns false after reporting when the search fails.
		/// </summary>
		public bool setting(SearchTable s)
		{
			string name  = s.tableName();
			string table = EMPTY;
			int start    = 0;
			OpenCloseFunction[] openClose = new OpenCloseFunction[ SEARCH_COUNT ];
			openClose[ 0 ] = binary_file_in_installed_directory;
			openClose[ 1 ] = opening;
			openClose[ 2 ] = binary_file_in_path_directory;
			openClose[ 3 ] = locateBinaryAssembly;
			openClose[ 4 ] = binary_file_in_selected_directory;

			if( s.priority() ) {
				start = SEARCH_COUNT_1;
			}
			for( int n = start; n < SEARCH_COUNT; n++ ) {
				table = openClose[ n ]( name );
				if( table.Length > 0 ) {
					if( s.whichTable() ) {
						Console.WriteLine( table + " is primarily accessible to Hanzen." );
						s.whichTable( false );
					}
					break;
				}
				// A miss at the installed directory ends the search with noSearching, and a miss
				// at the last place always does.
				if( n == SEARCH_COUNT_1 || ( n == 0 && s.noSearching() ) ) {
					Console.Error.Write( "openClose[" );
					Console.Error.Write( n );
					Console.Error.Write( "]() error: " );
					Console.Error.WriteLine( name );
					return false;
				}
			}

			byte[] records = File.ReadAllBytes( table );
			for( int j = 0; j + RECORD_SIZE <= records.Length; j += RECORD_SIZE ) {
				populated( records[ j ], 0, records[ j + 2 ] );
				populated( records[ j ], 1, records[ j + 3 ] );
			}
			return true;
		}

		private void populated(int index, int place, byte c)
		{
			sparse[ index * SPARSE_SIZE + place ] = c;
		}

		/// <summary>
		/// Returns 0xff for an offset outside the table.
		/// </summary>
		public byte working(int index, int place)
		{
			byte c = 0;
			try {
				c = sparse[ index * SPARSE_SIZE + place ];
			} catch( IndexOutOfRangeException e ) {
				Error.handler( e.ToString() );
				c = ERROR_CODE;
			}
			return c;
		}

		/// <summary>
		/// Returns name when the file opens, EMPTY otherwise.
		/// </summary>
		private string opening(string name)
		{
			string result = EMPTY;
			try {
				Stream input = File.OpenRead( name );
				input.Close();
				result = name;
			} catch( IOException e ) {
				Error.handler( e.ToString() );
			} catch( Exception e ) {
				Error.handler( e.ToString() );
			}
			return result;
		}

		private string binary_file_in_installed_directory(string name)
		{
			return opening( C_HANZEN + name );
		}

		private string binary_file_in_path_directory(string name)
		{
			CommandPath pathway = new CommandPath();
			return pathway.pathName( name );
		}

		/// <summary>
		/// The directory of the program up to its last backslash, then the name; without a
		/// backslash only the name.
		/// </summary>
		private string locateBinaryAssembly(string name)
		{
			string location = Assembly.GetExecutingAssembly().Location;
			return opening( location.Substring( 0, location.LastIndexOf( YEN ) + 1 ) + name );
		}

		/// <summary>
		/// The name on line 11 of hanzense.txt, when the file has one and it opens.
		/// </summary>
		private string binary_file_in_selected_directory(string name)
		{
			string result = EMPTY;
			try {
				StreamReader reader = new StreamReader( SETTING_TEXT, Encoding.GetEncoding( 932 ) );
				for( int j = 1; j <= FINAL_LINE; j++ ) {
					string line = reader.ReadLine();
					if( line == null ) {
						break;
					}
					if( j == FINAL_LINE ) {
						result = line;
					}
				}
				reader.Close();
			} catch( IOException e ) {
				Error.handler( e.ToString() );
			} catch( Exception e ) {
				Error.handler( e.ToString() );
			}
			if( result.Length == 0 ) {
				Error.handler( "binary_file_in_selected_directory() error: table.Length == 0" );
				return EMPTY;
			}
			return opening( result );
		}
	}
}
