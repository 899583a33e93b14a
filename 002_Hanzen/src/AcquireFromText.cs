/*
 * Holds the settings a run needs (source, destination and binary file names, the edited field
 * number, the insert and separator characters, and six switches), starting from constructor values
 * and optionally replacing them from a parameter file. acquiring reads that file line by line,
 * strips each line's trailing comment with removeComments, and assigns the line to a setting by
 * its position, so the line order in the file is the contract. Character settings go through
 * punctuation, which reads a plain character or a backslash escape, and the field number goes
 * through sequence_to_integer. Callers read the results through the accessor methods after
 * acquiring returns.
 */
namespace Hanzen
{
using System;
using System.IO;
using System.Text;
class AcquireFromText {
	private const char SINGLE_QUOTE = '\'';
    /// <summary>
    /// NOT_CONVERTED (-1) is what sequence_to_integer returns when the text does not parse as an
    /// integer.
    /// </summary>
    private const int BINARY_TERM_SIZE = 2
	                , NOT_CONVERTED = -1
	                , SEPARATOR_TERM_SIZE = 2;
	/// <summary>
	/// The option tokens below are compared against whole parameter lines after comment removal,
	/// and only a CompareTo result of 0 counts as a match.
	/// </summary>
	private const String CRLF = "-CRLF";
	private const String DO_NOT_CHECK_EXTENSION = "-x-";
	private const String DO_NOT_REMOVE_0DH = "-L-";
	private const String DO_NOT_REMOVE_TEMPORARY_BINARY_FILE = "-y";
	private const String DO_NOT_SEARCH_TABLE = "-d";
	private const String EMPTY = "";
	private const String LF = "-LF";
	private const String LINE_FEED = "-L";
	private const String NO_COMBINING = "-c-";
	private const String WHICH_TABLE = "-w";
	private const String ZERO = "0";
	/// <summary>
	/// Each field starts as the constructor argument and changes only when acquiring reads the
	/// parameter line that carries it.
	/// </summary>
	private char insert,
		       separator;
	private int edited_field_number;
	private bool carriage_return,
		       check_extension,
		       combining_character,
		       no_removing,
		       no_searching,
		       which_table;
	private String parametersText,
		           file_name,
		           new_name,
		           binary_name;
	/// <summary>
	/// Turns the character at position q of s into a char. A backslash escape selects one of a few
	/// named characters or a two-digit hex code, and any other character is looked up in a table
	/// string. An out-of-range q, a trailing backslash, a short hex escape and an unknown escape
	/// all yield a comma. Example: for the line -s\l with q = 2, the backslash is found and the
	/// following l gives '|'.
	/// </summary>
	private char punctuation( String s, int q ){
      char character;
      char quote_mark = ',';
      if( q < 0 ) return ',';

      if( q < s.Length ){
        character = s[q];
      }else{
        return ',';
      }
      if( character == '\\' ){
	    q++;
        // A trailing backslash, or a hex escape cut short, falls back to a comma as well.
        if( q >= s.Length ) return ',';
        character = s[q];
	    switch( character ){
	      case 'A' : return '<';
	      case 'Í' : return '<';
	      case 'l' : return '|';
          case 's' : return ' ';
          case 't' : return '\t';
          case 'v' : return '>';
          // The three characters from the x onward, such as x7C, are passed whole because
          // hexadecimal_to_integer matches that x-prefixed form; with the line -s\x7C and q = 2
          // this reads x7C and returns char 124.
          case 'x' :
		    if( q + 3 > s.Length ) return ',';
		    String hexadecimal = s.Substring(q,3);
		    int number = 65535 & hexadecimal_to_integer(hexadecimal);
            quote_mark = (char)number;
            return quote_mark;
          default : return ',';
	    }
      }
      int j
        = 65535
          & "                                 !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~                                  ｡｢｣､･ｦｧｨｩｪｫｬｭｮｯｰｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜﾝﾞﾟ".IndexOf( character );
      quote_mark = (char)j;
      return quote_mark;
	}
	/// <summary>
	/// Finds s in a string of every x-prefixed, two-digit, upper-case hex code from x00 to xFF,
	/// each entry three characters long, so the match position divided by 3 is the value: x0A
	/// starts at 30 and gives 10. Because x appears only at entry starts, a match is always
	/// aligned. A lower-case or otherwise unmatched code gives -1 / 3, which integer division makes
	/// 0.
	/// </summary>
	private int hexadecimal_to_integer( String s ){
		int h
		  = "x00x01x02x03x04x05x06x07x08x09x0Ax0Bx0Cx0Dx0Ex0Fx10x11x12x13x14x15x16x17x18x19x1Ax1Bx1Cx1Dx1Ex1Fx20x21x22x23x24x25x26x27x28x29x2Ax2Bx2Cx2Dx2Ex2Fx30x31x32x33x34x35x36x37x38x39x3Ax3Bx3Cx3Dx3Ex3Fx40x41x42x43x44x45x46x47x48x49x4Ax4Bx4Cx4Dx4Ex4Fx50x51x52x53x54x55x56x57x58x59x5Ax5Bx5Cx5Dx5Ex5Fx60x61x62x63x64x65x66x67x68x69x6Ax6Bx6Cx6Dx6Ex6Fx70x71x72x73x74x75x76x77x78x79x7Ax7Bx7Cx7Dx7Ex7Fx80x81x82x83x84x85x86x87x88x89x8Ax8Bx8Cx8Dx8Ex8Fx90x91x92x93x94x95x96x97x98x99x9Ax9Bx9Cx9Dx9Ex9FxA0xA1xA2xA3xA4xA5xA6xA7xA8xA9xAAxABxACxADxAExAFxB0xB1xB2xB3xB4xB5xB6xB7xB8xB9xBAxBBxBCxBDxBExBFxC0xC1xC2xC3xC4xC5xC6xC7xC8xC9xCAxCBxCCxCDxCExCFxD0xD1xD2xD3xD4xD5xD6xD7xD8xD9xDAxDBxDCxDDxDExDFxE0xE1xE2xE3xE4xE5xE6xE7xE8xE9xEAxEBxECxEDxEExEFxF0xF1xF2xF3xF4xF5xF6xF7xF8xF9xFAxFBxFCxFDxFExFF".IndexOf( s );
		int j = h / 3;
		return j;
	}
	/// <summary>
	/// Parses s as a decimal integer. On a format, overflow or other failure, the exception text
	/// goes to Error.handler and NOT_CONVERTED is returned.
	/// </summary>
	private int sequence_to_integer( String s ){
		int i = NOT_CONVERTED;
		try{
		  i = System.Convert.ToInt32( s );
		}catch( System.FormatException ne ){
		  Error.handler( ne.ToString() );
		}catch( System.Exception ne ){
		  Error.handler( ne.ToString() );
		}
		return i;
	}
	/// <summary>
	/// Keeps the part of a parameter line before the first tab, line feed, '|' or single quote, so
	/// whatever follows one of these is a comment. Example: "sample.csv\tsource" becomes
	/// "sample.csv". A line that starts with one of these characters, or an empty line, becomes
	/// empty.
	/// </summary>
	private String removeComments( String p ){
		int line_length = p.Length;
		String characters = AcquireFromText.EMPTY;
		for( int x = 0; x < line_length; x++ ){
		    switch( p[x] ) {
		      case '\t' : return characters;
		      case '\n' : return characters;
		      case '|' : return characters;
		      case '\'' : return characters;
		    }
		    // The kept prefix grows by one character per scanned character, so on return it ends
		    // just before the stopping character.
		    characters = p.Substring( 0, x + 1 );
		}
		return characters;
	}
  /// <summary>
  /// Takes the starting value of every setting. acquiring later overwrites the ones the parameter
  /// file supplies, and the rest keep these values.
  /// </summary>
  public AcquireFromText( string p
                        , string f
                        , string n
                        , string b
                        , int t
                        , char x
                        , char s
                        , bool i
                        , bool c
                        , bool m
                        , bool e
                        , bool g
                        , bool w ){
    parametersText = p;
    file_name = f;
    new_name = n;
    binary_name = b;
    edited_field_number = t;
    insert = x;
    separator = s;
    carriage_return = i;
    check_extension = c;
    combining_character = m;
    no_removing = e;
    no_searching = g;
    which_table = w;
  }
  /// <summary>
  /// Reads the file named by parametersText with code page 932 and assigns line n, after comment
  /// removal, to setting n for n from 1 to 12. Later lines match no case and are ignored, and
  /// settings past the file's last line keep their constructor values. Returns false after
  /// reporting any exception; settings read before the failure stay changed.
  /// </summary>
  public bool acquiring(){
    bool not_error_occurred = true;
    System.Text.Encoding shift_jis = System.Text.Encoding.GetEncoding(932);
    int order = 0;
    try{
      String characters;
      using StreamReader reader =
          new StreamReader( parametersText, shift_jis );
      while((characters = reader.ReadLine()) != null){
        characters = removeComments(characters);
        order++; // begin with 1, not 0.

        switch(order)
        {
          // -x1-. Source text file name.
          case 1:
            file_name = characters;
            continue;
        
          // -x2-. Destination text file name.
          case 2:
            new_name = characters;
            continue;

          // -x3-. Edited field number.
          case 3:
            edited_field_number = sequence_to_integer(characters);
            continue;

          // -x4-. Character to be inserted.
          case 4:
            // A line of exactly 0 means no insert character, stored as '\0'. Otherwise the
            // character is read at index 2, after a two-character option, so -b\x0A yields a line
            // feed.
            if(ZERO.CompareTo(characters) == 0){
              insert = '\0';
              continue;
            }
            insert = punctuation( characters, 2 );
            continue;
      
          // -x5-. Field terminator character.
          case 5:
            separator = punctuation( characters, 2 );
            continue;
      
          // -x6-. Extension name check.
          case 6:
            // Only a line of 0 turns the extension check on; -x- and any other text turn it off.
            if( DO_NOT_CHECK_EXTENSION.CompareTo
                 ( characters
                 ) == 0){
              check_extension = false;
              continue;
            }
            if(ZERO.CompareTo(characters) == 0){
              check_extension = true;
              continue;
            }
            check_extension = false;
            continue;
      
          // -x7-. Combining character.
          case 7:
            // Same pattern: only 0 enables combining characters.
            if(NO_COMBINING.CompareTo
                 ( characters
                 ) == 0){
              combining_character = false;
              continue;
            }
            if(ZERO.CompareTo(characters) == 0){
              combining_character = true;
              continue;
            }
            combining_character = false;
            continue;
      
          // -x8-. Removing temporary binary file.
          case 8:
            // Only 0 lets the temporary binary file be removed; -y or any other text sets
            // no_removing.
            if(DO_NOT_REMOVE_TEMPORARY_BINARY_FILE.CompareTo
                 ( characters
                 ) == 0){
              no_removing = true;
              continue;
            }
            if(ZERO.CompareTo(characters) == 0){
              no_removing = false;
              continue;
            }
            no_removing = true;
            continue;
      
          // -x9-. Table search call.
          case 9:
            // Only 0 allows the table search; -d or any other text sets no_searching.
            if(DO_NOT_SEARCH_TABLE.CompareTo
                 ( characters
                 ) == 0){
              no_searching = true;
              continue;
            }
            if(ZERO.CompareTo(characters) == 0){
              no_searching = false;
              continue;
            }
            no_searching = true;
            continue;
      
          // -x10-. Which table?
          case 10:
            // Only 0 clears which_table; -w or any other text sets it.
            if(WHICH_TABLE.CompareTo
                 ( characters
                 ) == 0){
              which_table = true;
              continue;
            }
            if(ZERO.CompareTo(characters) == 0){
              which_table = false;
              continue;
            }
            which_table = true;
            continue;
      
          // -x11-. Binary file name.
          case 11:
            binary_name = characters;
            continue;
      
          // -x12-. Carriage_return?
          case 12:
            // Here 0, -LF and -L clear carriage_return, while -CRLF, -L- and any other text set
            // it. Each test compares the whole line, so -L- does not match -L.
            if(CRLF.CompareTo
                 ( characters
                 ) == 0){
              carriage_return = true;
              continue;
            }
            if(DO_NOT_REMOVE_0DH.CompareTo
                 ( characters
                 ) == 0){
              carriage_return = true;
              continue;
            }
            if(LF.CompareTo
                 ( characters
                 ) == 0){
              carriage_return = false;
              continue;
            }
            if(LINE_FEED.CompareTo
                 ( characters
                 ) == 0){
              carriage_return = false;
              continue;
            }
            if(ZERO.CompareTo(characters) == 0){
              carriage_return = false;
              continue;
            }
            carriage_return = true;
            continue;
        }
      }
      reader.Close();
    }catch(System.IO.IOException ioe){
      Error.handler(ioe.ToString());
      not_error_occurred = false;
    }catch(System.Exception e){
      Error.handler(e.ToString());
      not_error_occurred = false;
    }
    return not_error_occurred;
  }
  /// <summary>
  /// The accessors return the current settings, so they reflect the parameter file only when called
  /// after acquiring.
  /// </summary>
  public String fileName(){
    return file_name;
  }
  public String newName(){
    return new_name;
  }
  public String binaryName(){
    return binary_name;
  }
  public int editedFieldNumber(){
    return edited_field_number;
  }
  public char inserted(){
    return insert;
  }
  public char separated(){
    return separator;
  }
  public bool carriageReturn(){
    return carriage_return;
  }
  public bool checkExtension(){
    return check_extension;
  }
  public bool combiningCharacter(){
    return combining_character;
  }
  public bool noRemoving(){
    return no_removing;
  }
  public bool noSearching(){
    return no_searching;
  }
  public bool whichTable(){
    return which_table;
  }
}
}
