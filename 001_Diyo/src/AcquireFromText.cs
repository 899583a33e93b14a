/*
 * Loads the settings for a character substitution run from a text file read as Shift_JIS (code
 * page 932), one value per line, and hands them out through getter methods. The constructor seeds
 * every field, and acquiring overwrites only the fields whose lines it reads. Until acquiring
 * reaches a line, the matching getter returns the constructor value. Each line is cut at its first
 * tab, line feed, vertical bar or single quote before it is used. Helper methods turn an escape
 * sequence or a single character into a character and parse decimal or hexadecimal text.
 */
using System;
using System.IO;
using System.Text;

namespace Diyo {
class AcquireFromText {
  private const char SINGLE_QUOTE = '\'';

  private const int FINAL_LINE = 11;
  private const int NOT_CONVERTED = -1;
  private const string DO_NOT_SEARCH_TABLE = "-d";
  private const string EMPTY = "";
  private const string WHICH_TABLE = "-w";
  private const string ZERO = "0";

  private bool no_searching;

  private bool which_table;

  private string parametersText;

  private string file_name;

  private string new_name;

  private string ms932;

  private string substitute;

  private string text_of_substitutes_list;

  /// <summary>
  /// Maps s[q] to a character. A backslash escape is decided by the character after it, and any
  /// other character is looked up in a fixed string whose index becomes the result's code. A
  /// negative q or a q past the end gives ','.
  /// </summary>
  private char punctuation(string s, int q) {
    char c ;
    char dest_char = ',';

    int len ;

    len = s.Length;
    
    if (q < 0)  {
      return ',' ; 
    }

    if (q < s.Length) {
      c = s[q];
    } else {
      return ',' ; 
    }

    int conversion ;

    // A backslash escape is decided by the character after it; an escape cut short gives ','.
    if (c == '\\') {
      q++;
      if (q >= len) {
        return ',' ;
      }
      c = s[q];
      // \A or \Í gives '<', \l gives '|', \s a blank, \t a tab and \v '>'. \x plus two hex digits
      // gives the character with that code, and any other letter gives ','.
      switch (c) {
        case 'A':
        case 'Í':
          {
            return '<';
          }

        case 'l':
          {
            return '|';
          }

        case 's':
          {  /* blank */
            return ' ';
          }

        case 't':
          {  /* tab */
            return '\t';
          }

        case 'v':
          {
            return '>';
          }

       case 'x' :
        {
            string hexadecimal;
            // q points at the 'x', so the substring needs the 'x' and two more characters; for
            // example, "\x4" at the end of s returns ',' here.
            if (q + 3 > len) {
              return ',' ;
            }
            hexadecimal = s.Substring(q, 3);
            conversion = 0xFFFF & hexadecimal_to_integer(hexadecimal);
            dest_char = (char) conversion;
            return dest_char;
        }

        default:
          return ',' ; 
      }  /* switch */
    };   /* if backslash */

        // A character missing from the lookup string makes IndexOf return -1, which the mask turns
        // into 0xFFFF.
        conversion = 0xFFFF & "                                 !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~);                                  ｡｢｣､･ｦｧｨｩｪｫｬｭｮｯｰｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜﾝﾞﾟ".IndexOf(c);
        dest_char = (char) conversion;

    return dest_char;
  }

  /// <summary>
  /// Looks s, such as "x4A", up in a table of three-character entries, and the match index divided
  /// by three is the value. Text not found gives -1 / 3, which is 0 in integer division.
  /// </summary>
  private int hexadecimal_to_integer(string s) {

    int found = "x00x01x02x03x04x05x06x07x08x09x0Ax0Bx0Cx0Dx0Ex0Fx10x11x12x13x14x15x16x17x18x19x1Ax1Bx1Cx1Dx1Ex1Fx20x21x22x23x24x25x26x27x28x29x2Ax2Bx2Cx2Dx2Ex2Fx30x31x32x33x34x35x36x37x38x39x3Ax3Bx3Cx3Dx3Ex3Fx40x41x42x43x44x45x46x47x48x49x4Ax4Bx4Cx4Dx4Ex4Fx50x51x52x53x54x55x56x57x58x59x5Ax5Bx5Cx5Dx5Ex5Fx60x61x62x63x64x65x66x67x68x69x6Ax6Bx6Cx6Dx6Ex6Fx70x71x72x73x74x75x76x77x78x79x7Ax7Bx7Cx7Dx7Ex7Fx80x81x82x83x84x85x86x87x88x89x8Ax8Bx8Cx8Dx8Ex8Fx90x91x92x93x94x95x96x97x98x99x9Ax9Bx9Cx9Dx9Ex9FxA0xA1xA2xA3xA4xA5xA6xA7xA8xA9xAAxABxACxADxAExAFxB0xB1xB2xB3xB4xB5xB6xB7xB8xB9xBAxBBxBCxBDxBExBFxC0xC1xC2xC3xC4xC5xC6xC7xC8xC9xCAxCBxCCxCDxCExCFxD0xD1xD2xD3xD4xD5xD6xD7xD8xD9xDAxDBxDCxDDxDExDFxE0xE1xE2xE3xE4xE5xE6xE7xE8xE9xEAxEBxECxEDxEExEFxF0xF1xF2xF3xF4xF5xF6xF7xF8xF9xFAxFBxFCxFDxFExFF".IndexOf(s);
    int converted = found / 3;
    return converted;

  }

  /// <summary>
  /// On any conversion error, reports through Error.handler and returns NOT_CONVERTED (-1).
  /// </summary>
  private int sequence_to_integer(string s) {
    int converted ;
    
    converted = NOT_CONVERTED;

    try {
      converted = System.Convert.ToInt32(s);
    } catch (System.FormatException fmtEx) {
      Error.handler(fmtEx.ToString());
    } catch (System.Exception e) {
      Error.handler(e.ToString());
    }

    return converted;
  }

  /// <summary>
  /// Keeps the text before the first tab, line feed, vertical bar or single quote. For example,
  /// "0\t# note" becomes "0", and a line starting with one of these characters becomes empty.
  /// </summary>
  private string removeComments(string p) {
    const char TAB = '\t';

    const char LF = '\n';

    const char VERTICAL_BAR = '|';

    int len = p.Length;
    string result = EMPTY;

    for (int q = 0; q < len; q++) {
      switch (p[q]) {
        case TAB:
        case LF:
        case VERTICAL_BAR:
        case SINGLE_QUOTE:
          {
            return result;
          }
      }

        result = p.Substring(0, q + 1);
    }

    return result;
  }

  public AcquireFromText(string p, string f, string n, string m,
                           string s, string t, bool g, bool w) {
    parametersText = p;
    file_name = f;
    new_name = n;
    ms932 = m;
    substitute = s;
    text_of_substitutes_list = t;
    no_searching = g;
    which_table = w;
  }

  public bool acquiring() {
    bool result = true;
    var shift_jis = Encoding.GetEncoding(932);
    int lines = 0;
    try {
      string line;
      var texts = new StreamReader(parametersText, shift_jis);
      
      while ((line = texts.ReadLine()) != null) {
        line = removeComments(line);
        lines++;
        switch ( lines ) {
          case 1:
            new_name = line ;
            break ; 
            
          case 2:
            ms932 = line ;
            break ;

          case 3:
             substitute = line;
             break ;
             
          case 4:
            text_of_substitutes_list = line;
            break ;
            
          // Only an exact "0" turns searching back on. "-d", an empty line, or "0 |x" (trimmed to
          // "0 ", with its blank kept) all set no_searching.
          case 5:
            if ( DO_NOT_SEARCH_TABLE.CompareTo(line) == 0 ) {
              no_searching = true ;
            } else if ( ZERO.CompareTo(line) == 0 ) {
              no_searching = false ;
            } else {
              no_searching = true ;
            }
            break ;

          // Follows the same rule as the fifth setting: only an exact "0" clears which_table.
          case 6:
            if ( WHICH_TABLE.CompareTo(line) == 0 ) {
              which_table = true ;
            } else if ( ZERO.CompareTo(line) == 0 ) {
              which_table = false ;
            } else {
              which_table = true ;
            }
            break ;

          case 11:
              file_name = line;
            break ;          
        };

      }
      
      texts.Close();

    } catch (System.IO.IOException ioEx) {
      Error.handler(ioEx.ToString());
      result = false;
    } catch (System.Exception e) {
      Error.handler(e.ToString());
      result = false;
    }

    return result;
  }

  public string fileName() {
    return file_name;
  }

  public string newName() {
    return new_name;
  }

  public string normalCharacter() {
    return ms932;
    }
  
  public string substituteCharacter() {
    return substitute;
  }
  
  public string substitutesList() {
    return text_of_substitutes_list;
  }

  public bool noSearching() {
    return no_searching;
  }

  public bool whichTable() {
    return which_table;
  }

} /* class AcquireFromText */
} /* namespace Diyo */
