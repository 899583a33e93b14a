/*
 * Finds a conversion table file, loads its 4-byte records into a flat byte array, and serves
 * single bytes from that array by index and slot. setting() tries five file locators in a fixed
 * order and uses the first one that returns a path. Each locator returns EMPTY on failure and logs
 * through Error.handler. setting() must succeed before working() returns loaded data, and clear()
 * zeroes the array so it can be reloaded.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace SjisEuc
{
	internal class SparseEUC
	{
		/// <summary>
		/// Each locator returns a readable table path, or EMPTY if it finds none.
		/// </summary>
		delegate String OpenCloseFunction();
	
		private const byte  ERROR_CODE = 0xff;
		private const String	EMPTY = "";
		private const int 	DOUBLE_KANJI = 4;
		private const int 	EUC_KANJI_SIZE = DOUBLE_KANJI/2;
		/// <summary>
		/// Each index owns three bytes in sparse, but only slots 0 and 1 are written.
		/// </summary>
		private const int 	EUC_KANJI_SIZE_1 = EUC_KANJI_SIZE + 1;
		/// <summary>
		/// Records numbered below this value take their index from a single byte.
		/// </summary>
		private const int 	FIRST_KANJI = 0x9f;
		private const int 	FINAL_LINE = 11;
		private const String	C_SJIS_EUC_BIN = @"C:\sjisEUCjpCS\MS932~EUC-JP.bin";
		private const int 	RECORD_COUNT = 7882;
		private const String 	SETTING_TEXT = "sete.txt";
		private const int 	SEARCH_COUNT = 5;
		private const int 	SEARCH_COUNT_1 = SEARCH_COUNT - 1;
		private const String 	SJIS_EUC_BIN = "MS932~EUC-JP.bin";
		private const int 	SJIS_KANJI_SIZE = DOUBLE_KANJI/2;
		private const int 	YEN_SIZE = 1;
		private const String 	YEN = "\\";

		private readonly int 	size;
		/// <summary>
		/// Laid out as size/3 entries of three bytes each.
		/// </summary>
		private		 byte[] sparse;

		//======================================================================

		private	int inverted( byte[] c)
		{
			// Reads the first two bytes big-endian: 0x88, 0x9F gives 0x889F.
			int b = c[ 0];
			b <<= 8;
			b += c[ 1];

			return b;
		}
		//======================================================================
		private	void populated( int index, int place, byte c)
		{
			try
			{
				// For index 0x889F (34975) and slot 1, the position is 34975*3+1 = 104926; writes
				// outside the array are logged and skipped.
				int position = index*EUC_KANJI_SIZE_1 + place;

				sparse[ position] = c;
			}
			catch ( IndexOutOfRangeException index_err)
			{
				Error.handler( index_err.ToString());
			}
			catch ( Exception err)
			{
				Error.handler( err.ToString());
			}
		}
		//======================================================================
		public bool setting( SearchTable s)
		{
			// Locates the table, then reads exactly RECORD_COUNT records; it returns false if no
			// locator succeeds, if noSearching() rejects the first failure, or if the file is
			// short.
			byte[] record;
			int	position = 0;
			int	c;
				record = new byte[ DOUBLE_KANJI];
			OpenCloseFunction[] 	openClose = new OpenCloseFunction[ SEARCH_COUNT];

			String	table = EMPTY;
			int		i;
			Stream	input;
			int 	record_count;
			openClose[ 0] = new OpenCloseFunction( this.binary_file_in_installed_directory);
			openClose[ 1] = new OpenCloseFunction( this.binary_file_in_current_directory);
			openClose[ 2] = new OpenCloseFunction( this.binary_file_in_path_directory);
			openClose[ 3] = new OpenCloseFunction( this.locateBinaryAssembly);
			openClose[ 4] = new OpenCloseFunction( this.binary_file_in_selected_directory);
			// When priority() holds, only the path from the settings file is tried.
			if ( s.priority())
			{
				position = SEARCH_COUNT_1;
			}
			// The loop stops at the first locator that returns a non-empty path.
			for ( i = position; i < SEARCH_COUNT; ++i)
			{
				table = openClose[ i]();
				if ( table.Length > 0)
				{
					if ( s.whichTable() == true)
					{
						Console.WriteLine( table + " is primarily accessible to SjisEuc.");
						s.whichTable( false);
					}
					break;
				}
				else switch ( i)
				{
					case 0:
						// If the installed-directory lookup fails, noSearching() decides whether
						// to give up at once or try the other locators.
						if ( s.noSearching())
						{
							Console.Error.Write( "openClose[" );
							Console.Error.Write( i);
							Console.Error.Write( "]() error: ");
							Console.Error.WriteLine( SJIS_EUC_BIN);
							return false;
						}
						break;

					// The last locator failing means no table was found.
					case SEARCH_COUNT_1:
						Console.Error.Write( "openClose[" );
						Console.Error.Write( i);
						Console.Error.Write( "]() error: ");
						Console.Error.WriteLine( SJIS_EUC_BIN);
						return false;
				}
			}
			// table holds the path found by the loop.
			input = File.OpenRead( table);
			for ( record_count = 1; record_count <= RECORD_COUNT; ++record_count)
			{
				// A table shorter than RECORD_COUNT records is not loaded.
				if ( input.Read( record, 0, DOUBLE_KANJI) < DOUBLE_KANJI)
				{
					input.Close();
					return false;
				}
				// Records 1 to 158 store byte 2 at the index given by byte 0, in slot 0 only.
				if ( record_count < FIRST_KANJI)
				{
					c = record[0];
					populated( c, 0, record[ 2]);
				}
				else
				{
					// Later records use bytes 0 and 1 as the index and store bytes 2 and 3 in
					// slots 0 and 1.
					populated( inverted( record), 0, record[ 2]);
					populated( inverted( record), 1, record[ 3]);
				}
			}
			input.Close();
			return true;
		}
		//======================================================================
		public void clear()
		{
			int	i;

			for ( i = 0; i < sparse.Length; ++i)
			{
				sparse[ i] = 0;
			}
		}
		//======================================================================
		public SparseEUC()
		{
			// 193764 bytes give 64588 entries of three bytes.
			size = 193764;
			
			sparse = new byte[ size];
		}
		//======================================================================

		public byte working( int index, int place)
		{
			// Uses the same position formula as populated().
			int	position = index*EUC_KANJI_SIZE_1 + place;
			byte c = 0;

			try
			{
				c = sparse[ position];
			}
			catch ( IndexOutOfRangeException index_err)
			{
				Error.handler( index_err.ToString());
				Console.Write( "sparse[] error: ");
				Console.WriteLine( String.Format( "{0:X4}", position));
				// An unreachable position returns 0xff, which callers cannot tell apart from a
				// stored 0xff.
				c = ERROR_CODE;
			}
			catch ( Exception err)
			{
				Error.handler( err.ToString());
				c = ERROR_CODE;
			}

			return c;
		}
		//======================================================================
		private String	binary_file_in_current_directory()
		{
			String	answer = EMPTY;
			try
			{
				// The file is opened only to prove it exists and is readable, relative to the
				// current directory.
				Stream	input = File.OpenRead( SJIS_EUC_BIN);

				answer = SJIS_EUC_BIN;
				input.Close();
			}
			catch ( IOException input_err)
			{
				Error.handler( input_err.ToString());
			}
			catch ( Exception err)
			{
				Error.handler( err.ToString());
			}
			return answer;
		}
		//======================================================================
		private String	binary_file_in_installed_directory()
		{
			String	answer = EMPTY;
			try
			{
				Stream	input = File.OpenRead( C_SJIS_EUC_BIN);

				answer = C_SJIS_EUC_BIN;
				input.Close();
			}
			catch ( IOException input_err)
			{
				Error.handler( input_err.ToString());
			}
			catch ( Exception err)
			{
				Error.handler( err.ToString());
			}

			return answer;
		}
		//======================================================================
		private	String	binary_file_in_path_directory()
		{
			CommandPath pathway = new CommandPath();

			// An empty result from pathName is treated by setting() as not found.
			String	answer = pathway.pathName( SJIS_EUC_BIN);

			return answer;
		}
		//======================================================================
		private String	binary_file_in_selected_directory()
		{
			String 	readName;
			String	result = EMPTY;
			int		j;
			StreamReader	input;

			try
			{
				readName = EMPTY;
				// sete.txt is read from the current directory with the system default encoding.
				input = new StreamReader( SETTING_TEXT, Encoding.Default);

				// Line 1 is taken first, and line 11, the first that sete.txt leaves free, replaces it
				// if the file has eleven lines.
				for ( j = 1; j <= FINAL_LINE; ++j)
				{
					readName = input.ReadLine();
					if ( readName == null)
					{
						break;
					}
					else switch( j)
					{
						case 1:
							result = readName;
							break;

						case FINAL_LINE:
							result = readName;
							break;

					}
				}
				input.Close();
			}
			catch ( IOException input_err)
			{
				Error.handler( input_err.ToString());
			}
			catch ( Exception err)
			{
				Error.handler( err.ToString());
			}
			
			// An empty or missing settings entry is logged and returned as EMPTY.
			if ( result.Length == 0)
			{
				Error.handler( "binary_file_in_selected_directory() error: table.Length == 0");
			}
			else
			{
				try
				{
					// The chosen path is returned only if it can be opened.
					Stream	check = File.OpenRead( result);

					check.Close();
				}
				catch ( IOException input_err)
				{
					Error.handler( input_err.ToString());
					result = EMPTY;
				}
				catch ( Exception err)
				{
					Error.handler( err.ToString());
					result = EMPTY;
				}
			}

			return result;
		}
		//======================================================================
		private	String	locateBinaryAssembly()
		{
			Assembly	primary = Assembly.GetExecutingAssembly();

			String 	locate = primary.Location;
			// For C:\app\x.exe the name becomes C:\app\MS932~EUC-JP.bin; with no backslash, -1+1
			// leaves just the file name.
			int	positionSlash = locate.LastIndexOf( YEN);
				positionSlash += YEN_SIZE;
			String	locateName = locate.Substring( 0, positionSlash) + SJIS_EUC_BIN;
			try
			{
				Stream	input = File.OpenRead( locateName);

				input.Close();
			}
			catch ( IOException input_err)
			{
				Error.handler( input_err.ToString());
				locateName = EMPTY;
			}
			catch ( Exception err)
			{
				Error.handler( err.ToString());
				locateName = EMPTY;
			}

			return locateName;
		}
		//======================================================================
	}
}
