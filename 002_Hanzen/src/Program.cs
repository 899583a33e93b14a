/*
 * Reads the settings file and the command-line switches, then runs one conversion over standard
 * input or a named file. Values from AcquireFromText come first and each switch overrides them;
 * the first other word names the input file and any later one the output file. With no input file,
 * StandardInput handles the lines. Otherwise Line measures the file first, and DestroyRebuild does
 * the counting, the break-inserting pass or the chosen conversion. function_code 5 selects the
 * editing methods and 6 the removing ones, and every path ends the process with Environment.Exit.
 */
using System;
using System.Text;

namespace Hanzen
{
	class Program
	{
		/// <summary>
		/// Only the exact spellings csv and CSV after the last period match; "data.Csv" or a name
		/// without a period gives false.
		/// </summary>
		static bool extensionEqualsCSV(string name)
		{
			bool equal = false;
			int period   = name.LastIndexOf( "." );
			if( period >= 0 ) {
				period++;
				string extension = name.Substring( period );
				if( "csv".CompareTo( extension ) == 0 ) {
					equal = true;
				} else if( "CSV".CompareTo( extension ) == 0 ) {
					equal = true;
				}
			}
			return equal;
		}

		/// <summary>
		/// Reads the separator character at index q of s, as in "-s;" with q = 2, and returns ','
		/// whenever q falls outside s.
		/// </summary>
		static char punctuation(string s, int q)
		{
			char separator;
			char quote = ',';
			int mask;

			if( q < 0 ) {
				return ',';
			} else if( q < s.Length ) {
				separator = s[ q ];
			} else {
				return ',';
			}

			// A backslash selects a named separator by the letter after it. An unknown letter, a
			// trailing lone backslash or a hex escape cut short falls back to a comma.
			if( separator == '\\' ) {
				q++;
				if( q >= s.Length ) {
					return ',';
				}
				separator = s[ q ];
				switch( separator ) {
				case 'A':
				case 'Í':
					return '<';
				case 'l':
					return '|';
				case 's':
					return ' ';
				case 't':
					return '\t';
				case 'v':
					return '>';
				case 'x':
					// The three characters from the x onward must exist: "-s\x41" yields x41,
					// which hexadecimal_to_integer turns into 65, the letter A.
					if( q + 3 > s.Length ) {
						return ',';
					}
					string h = s.Substring( q, 3 );
					mask  = 0xffff & hexadecimal_to_integer( h );
					quote = (char)mask;
					return quote;
				}
				return ',';
			}

			// The result is the character's index in this string, so the padding in front of each
			// row decides which code a character gets; a character not in the string gives -1,
			// which the mask turns into U+FFFF.
			string value = "" // 0        1         2         3         4         5         6         7         8         9
            //   1234567890123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890123456789
                + "                                 !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~"
                + "                                  ｡｢｣､･ｦｧｨｩｪｫｬｭｮｯｰｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜﾝﾞﾟ";
			mask  = 0xffff & value.IndexOf( separator );
			quote = (char)mask;
			return quote; // integer to character
		}

		/// <summary>
		/// Finds s in code_list, where every entry is three characters long, so index / 3 is the
		/// value: x41 sits at 195, and 195 / 3 = 65. Every 'x' sits at a multiple of three, so a
		/// string starting with x only matches aligned. Only upper-case digits are listed, and a
		/// lower-case or unknown entry gives -1, which integer division turns into 0.
		/// </summary>
		private static int hexadecimal_to_integer(string s)
		{
            //      10        20        30        40        50        60        70        80        90       100       110
			//  7890123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890123456789012345 --- index
			//  x00x01x02x03x04x05x06x07x08x09x0Ax0Bx0Cx0Dx0Ex0Fx10x11x12x13x14x15x16x17x18x19x1Ax1Bx1Cx1Dx1Ex1Fx20x21x22 --- C0 control
			//  x23x24x25x26x27x28x29x2Ax2Bx2Cx2Dx2Ex2Fx30x31x32x33x34x35x36x37x38x39x3Ax3Bx3Cx3Dx3Ex3Fx40x41x42x43x44x45x46 !"#$%&'()*+,-./0123456789:;<=>?@ABCDEFG
			//  x47x48x49x4Ax4Bx4Cx4Dx4Ex4Fx50x51x52x53x54x55x56x57x58x59x5Ax5Bx5Cx5Dx5Ex5Fx60x61x62x63x64x65x66x67x68x69x6A HIJKLMNOPQRSTUVWXYZ[/]^_`abcdefghij
			//  x6Bx6Cx6Dx6Ex6Fx70x71x72x73x74x75x76x77x78x79x7Ax7Bx7Cx7Dx7Ex7Fx80x81x82x83x84x85x86x87x88x89x8Ax8Bx8Cx8D klmnopqrstuvwxyz{|}~ DEL C1 control
			//  x8Ex8Fx90x91x92x93x94x95x96x97x98x99x9Ax9Bx9Cx9Dx9Ex9FxA0xA1xA2xA3xA4xA5xA6xA7xA8xA9xAAxABxACxADxAExAFxB0x ﾡ｢｣､･ｦｧｨｩｪｫｬｭｮｯｰｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆ Shift-JIS 1st byte
			//  xB1xB2xB3xB4xB5xB6xB7xB8xB9xBAxBBxBCxBDxBExBFxC0xC1xC2xC3xC4xC5xC6xC7xC8xC9xCAxCBxCCxCDxCExCFxD0xD1xD2xD3 ﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜﾝﾞﾟ Shift-JIS 1st byte
			//  xD4xD5xD6xD7xD8xD9xDAxDBxDCxDDxDExDFxE0xE1xE2xE3xE4xE5xE6xE7xE8xE9xEAxEBxECxEDxEExEFxF0xF1xF2xF3xF4xF5xF6 Shift-JIS 1st byte
			//  xF7xF8xF9xFAxFBxFCxFDxFExFF
			//     0        10        20        30        40        50        60        70        80        90       100       110       120       130       140       150       160       170       180 FULL NAME: C1 Controls and Latin-1 Supplement
			string code_list = "x00x01x02x03x04x05x06x07x08x09x0Ax0Bx0Cx0Dx0Ex0Fx10x11x12x13x14x15x16x17x18x19x1Ax1Bx1Cx1Dx1Ex1Fx20x21x22x23x24x25x26x27x28x29x2Ax2Bx2Cx2Dx2Ex2Fx30x31x32x33x34x35x36x37x38x39x3Ax3Bx3Cx3Dx3Ex3Fx40x41x42x43x44x45x46x47x48x49x4Ax4Bx4Cx4Dx4Ex4Fx50x51x52x53x54x55x56x57x58x59x5Ax5Bx5Cx5Dx5Ex5Fx60x61x62x63x64x65x66x67x68x69x6Ax6Bx6Cx6Dx6Ex6Fx70x71x72x73x74x75x76x77x78x79x7Ax7Bx7Cx7Dx7Ex7Fx80x81x82x83x84x85x86x87x88x89x8Ax8Bx8Cx8Dx8Ex8Fx90x91x92x93x94x95x96x97x98x99x9Ax9Bx9Cx9Dx9Ex9FxA0xA1xA2xA3xA4xA5xA6xA7xA8xA9xAAxABxACxADxAExAFxB0xB1xB2xB3xB4xB5xB6xB7xB8xB9xBAxBBxBCxBDxBExBFxC0xC1xC2xC3xC4xC5xC6xC7xC8xC9xCAxCBxCCxCDxCExCFxD0xD1xD2xD3xD4xD5xD6xD7xD8xD9xDAxDBxDCxDDxDExDFxE0xE1xE2xE3xE4xE5xE6xE7xE8xE9xEAxEBxECxEDxEExEFxF0xF1xF2xF3xF4xF5xF6xF7xF8xF9xFAxFBxFCxFDxFExFF";
			int point   = code_list.IndexOf( s );
			int pitch   = point / 3;
			return pitch;
		}

		static void Main(string[] args)
		{
			// Registering CodePagesEncodingProvider makes code page 932 and euc-jp available to
			// GetEncoding, so it must run before those calls.
			Encoding.RegisterProvider( CodePagesEncodingProvider.Instance );

			bool file_expected  = true;
			bool check_extension = true;
			bool detail_guide   = true;
			bool carriage_return = true;
			bool combining_character = true;
			bool remove_separators = false;
			bool counting       = false;
			bool selected_directory_has_priority = false;
			bool no_removing    = false;
			bool no_searching   = false;
			bool csv_extension  = false;
			bool insert_break   = false;
			bool which_table    = false;
			char insert         = '\0';
			char separator      = ',';
			Encoding euc_jp     = Encoding.GetEncoding( "euc-jp" );
			Encoding shift_jis  = Encoding.GetEncoding( 932 );
			Encoding enc        = shift_jis;
			Encoding utf        = Encoding.UTF8;
			Guide g             = new Guide();

			// 5 selects the editing methods and 6 the removing ones; the settings file, -c- and -r
			// switch it to 6.
			int function_code   =  5;
			int edited_field    =  1;
			int service_status  =  0;
			// Default field count, replaced by -f; StandardInput uses the byte-width dividing only
			// when it is 255 or less.
			int field_count     = 3 * 1024;

			string binary_name  = "Hankaku~Zenkaku_katakana.bin";
			string file_name    = "";
			string output_text  = "Hanzen.txt";

			AcquireFromText acquireFromText = new AcquireFromText( "hanzense.txt", file_name, output_text, binary_name, edited_field, insert, separator, carriage_return, check_extension, combining_character, no_removing, no_searching, which_table );
			acquireFromText.acquiring();
			file_name       = acquireFromText.fileName();
			output_text     = acquireFromText.newName();
			binary_name     = acquireFromText.binaryName();
			edited_field    = acquireFromText.editedFieldNumber();
			separator       = acquireFromText.separated();
			carriage_return = acquireFromText.carriageReturn();
			check_extension = acquireFromText.checkExtension();
			combining_character = acquireFromText.combiningCharacter();
			no_removing          = acquireFromText.noRemoving();
			no_searching         = acquireFromText.noSearching();
			which_table          = acquireFromText.whichTable();
			insert               = acquireFromText.inserted();
			// A NUL insert character means no break is to be inserted.
			if( insert == '\0' ) {
				insert_break     = false;
			} else {
				insert_break     = true;
			}
			// "-c-" on line 7 of the settings file chooses the removing mode, as the switch does.
			if( !combining_character ) {
				function_code    = 6;
			}

			// Switches in the table take effect and skip the later checks; --help, -VC and -V
			// print the guide and exit at once, so any words after them are ignored.
			foreach( string word in args ) {
				switch( word ) {
				case "-t":
					counting = true;
					continue;
				case "-a":
					selected_directory_has_priority = true;
					continue;
				// -L- and -CRLF both choose CR LF output, and -L and -LF plain LF; the later word
				// wins.
				case "-CRLF":
					carriage_return = true;
					continue;
				case "-x-":
					check_extension = false;
					continue;
				case "-L-":
					carriage_return = true;
					continue;
				case "-y":
					no_removing = true;
					continue;
				case "-d":
					no_searching = true;
					continue;
				case "-u":
					enc = euc_jp;
					continue;
				case "--help":
					service_status = g.versionGuide( 1.03, true, detail_guide );
					Environment.Exit( service_status );
					continue;
				case "-L":
					carriage_return = false;
					continue;
				case "-LF":
					carriage_return = false;
					continue;
				case "-m":
					insert      = '\n';
					insert_break     = true;
					separator   = '\r';
					continue;
				case "-c-":
					combining_character = false;
					function_code = 6;
					continue;
				case "-q":
					remove_separators = true;
					continue;
				case "-w":
					which_table  = true;
					continue;
				case "-U":
					detail_guide = false;
					continue;
				case "-8":
					enc = utf;
					continue;
				case "-VC":
					service_status = g.versionGuide( 1.03, true, detail_guide );
					Environment.Exit( service_status );
					continue;
				case "-V":
					service_status = g.versionGuide( 1.03, false, detail_guide );
					Environment.Exit( service_status );
					continue;
				}

				// -b takes its character the way -s does, from position 2 of the word, and turns
				// on break insertion.
				if( word.IndexOf( "-b" ) == 0 ) {
					insert      = punctuation( word, 2 );
					insert_break     = true;
					continue;
				}

				// A malformed -f number resets the field count to 3 * 1024 and then falls through to
				// the later checks, where the word may end up taken as a file name.
				if( word.IndexOf( "-f" ) == 0 ) {
					Numbered value1 = new Numbered( word );
					field_count     = value1.number();
					if( "-f".CompareTo( value1.parameter() ) == 0 ) {
						if( field_count == -1 ) {
							field_count = 3 * 1024;
						}
						continue;
					} else {
						field_count = 3 * 1024;
					}
				}

				// -e with a value of -1 falls back to field 1 and mode 5. A word that only starts
				// with -e resets to the same defaults and then goes on to the file-name checks.
				if( word.IndexOf( "-e" ) == 0 ) {
					Numbered value2 = new Numbered( word );
					edited_field    = value2.number();
					if( "-e".CompareTo( value2.parameter() ) == 0 ) {
						if( edited_field == -1 ) {
							combining_character = true;
							function_code   =  5;
							edited_field    = 1;
						}
						continue;
					} else {
						combining_character = true;
						function_code   =  5;
						edited_field    = 1;
					}
				}

				// -r sets the edited field as -e does but always ends in mode 6, even when a -1
				// value reset the field to 1.
				if( word.IndexOf( "-r" ) == 0 ) {
					Numbered value3 = new Numbered( word );
					edited_field    = value3.number();
					if( "-r".CompareTo( value3.parameter() ) == 0 ) {
						if( edited_field == -1 ) {
							combining_character = true;
							function_code   =  5;
							edited_field    = 1;
						}
						combining_character = false;
						function_code   =  6;
						continue;
					} else {
						combining_character = true;
						function_code   =  5;
						edited_field    = 1;
					}
				}

				// -s words never become file names. The first other word is the input file, and
				// every later one overwrites the output name, so the last one wins.
				if( word.IndexOf( "-s" ) == 0 ) {
					separator       = punctuation( word, 2 );
				} else if( file_expected ) {
					file_name       = word;
					file_expected   = false;
					continue;
				} else {
					output_text     = word;
				}
			}

			SearchTable s = new SearchTable( binary_name, no_searching, selected_directory_has_priority, which_table );
			// An empty file name means neither the settings nor the switches gave one, so lines
			// come from standard input and the process exits inside this block.
			if( file_name.Length == 0 ) {
				StandardInput pass = new StandardInput( s, field_count, separator, combining_character, remove_separators );
				// -t on standard input only reports lines whose field count differs from the first
				// line's, whatever the mode.
				if( counting ) {
					service_status = pass.standard_input_counting();
					Environment.Exit( service_status );
				}
				switch( function_code ) {
				case  5:
					service_status = pass.standard_input_output( edited_field );
					break;
				case  6:
					service_status = pass.standard_input_removing( edited_field );
					break;
				default:
					service_status = pass.standard_input_output( edited_field );
					break;
				}
				Environment.Exit( service_status );
			}

			// Line reads and scans the file at once; a failed size or line-count check prints the
			// exception and exits with 1.
			Line measured_data = new Line( enc, file_name );
			try {
				measured_data.checkBufferSize( true );
				measured_data.checkLineCount( true );
			} catch(Exception e) {
				Console.WriteLine( e.ToString() );
				System.Environment.Exit( 1 );
			}

			// A .csv or .CSV name forces a comma separator, overriding -s, unless -x- turned the
			// check off.
			if( check_extension ) {
				csv_extension = extensionEqualsCSV( file_name );
				if( csv_extension ) {
					separator = ',';
				}
			}

			if( counting ) {
				DestroyRebuild counter = new DestroyRebuild( enc, s, file_name, output_text, field_count, separator, combining_character, remove_separators );
				service_status = counter.counting();
			} else if( insert_break ) {
				// The break pass writes to binary.tmp first and keeps the requested name in
				// output_text2 for the rename.
				string output_text2 = output_text;
				output_text = "binary.tmp";
				DestroyRebuild selecter1 = new DestroyRebuild( enc, s, file_name, output_text, field_count, separator, combining_character, remove_separators );
				service_status = selecter1.selecting( edited_field, insert );
				if( output_text != "Hanzen.txt" ) {
					selecter1.renameBinaryFile( output_text2, no_removing );
				}
			} else {
				DestroyRebuild selecter2 = new DestroyRebuild( enc, s, file_name, output_text, field_count, separator, combining_character, remove_separators );
				// carriage_return picks the CR LF methods, and its absence the LF ones.
				if( carriage_return ) {
					switch( function_code ) {
					case  5:
						service_status = selecter2.selecting( edited_field );
						break;
					case  6:
						service_status = selecter2.selecting_removing( edited_field );
						break;
					default:
						break;
					}
				} else {
					switch( function_code ) {
					case  5:
						service_status = selecter2.selecting_LF( edited_field );
						break;
					case  6:
						service_status = selecter2.selecting_removing_LF( edited_field );
						break;
					default:
						break;
					}
				}
			}

			Environment.Exit( service_status );
		}
	}
}
