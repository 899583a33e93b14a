/*
 * Loads starting settings for the converter from a plain text file read as code page 932
 * (Shift_JIS). acquiring reads it line by line, strips comments with removeComments, and assigns
 * each line by its position. The first three lines are the table, input and output file names, the
 * fourth to tenth are on/off flags, and later lines are ignored. Any field whose line is absent
 * keeps the value given to the constructor, and the getters hand the results to Main, which then
 * applies command-line switches on top. punctuation, hexadecimal_to_integer and
 * sequence_to_integer turn characters, escapes and number text into values.
 */
using System;
using System.IO;
using System.Text;

namespace SjisEuc
{
    class AcquireFromText
    {
        private const char SINGLE_QUOTE = '\'';
        /// <summary>
        /// Value sequence_to_integer returns when the text cannot be converted.
        /// </summary>
        private const int NOT_CONVERTED = -1;
        /// <summary>
        /// Flag spellings are compared whole against the comment-stripped lines of the settings
        /// file, and ZERO is the one text that turns a flag off.
        /// </summary>
        private const String CRLF = "-CRLF";
        private const String DO_NOT_REMOVE_0DH = "-L-";
        private const String DO_NOT_REMOVE_TEMPORARY_BINARY_FILE = "-y";
        private const String DO_NOT_SEARCH_TABLE = "-d";
        private const String EMPTY = "";
        private const String IDENTICAL_TIME = "-t";
        private const String LF = "-LF";
        private const String LINE_FEED = "-L";
        private const String SKIPPING = "-s";
        private const String TEMPORARY_BINARY_FILE = "-b";
        private const String WHICH_TABLE = "-w";
        private const String ZERO = "0";

        /// <summary>
        /// Each field starts as the matching constructor argument and is overwritten only by a line
        /// that is present in the settings file.
        /// </summary>
        private bool carriage_return;
        private bool identical_time;
        private bool no_removing;
        private bool no_searching;
        private bool produce_binary_file;
        private bool skip_control_characters;
        private bool which_table;
        private String parametersText;
        private String binary_name;
        private String new_name;
        private String document_name;

        /// <summary>
        /// Turns the character at index q of s into one char. An index below zero or past the end
        /// yields ','. A backslash starts an escape: the next letter picks a fixed character, and
        /// for 'x' the three characters from the 'x' are converted by hexadecimal_to_integer, so
        /// "\x41" at q gives (char)65, 'A'. An unknown escape letter yields ','. Any other
        /// character is replaced by its own index in the punctuations string, cast to char.
        /// </summary>
        private char punctuation(String s, int q)
        {
            char c;
            char decimal_character = ',';

            if (q < 0)
            {
                return ',';
            }

            if (q < s.Length)
            {
                c = s[q];
            }
            else
            {
                return ',';
            }

            if (c == '\\')
            {
                // q now points at the escape letter, and for 'x' the hex text starts at that same
                // index.
                q++;
                c = s[q];
                String hexadecimal;
                switch (c)
                {
                    case 'A':
                        return '<';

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
                        // Takes 'x' plus two digits, which is the form every hex table entry has.
                        hexadecimal = s.Substring(q, 3);
                        int decimal_2byte = 0xFFFF & hexadecimal_to_integer(hexadecimal);
                        decimal_character = (char)decimal_2byte;
                        return decimal_character;

                    default:
                        return ',';
                }
            }

            String punctuations =
   "                                 !\"#$%&" + SINGLE_QUOTE + "()*+,-./"
 + "0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[" + '\\' + "]^_`abcdefghijklmnopqrstuvwxyz{|}~"
 + ')' + ';'
 + "                                  ｡｢｣､･ｦｧｨｩｪｫｬｭｮｯｰｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿ" + 'ﾀ'
   + 'ﾁ'   + 'ﾂ'   + 'ﾃ'   + 'ﾄ' + 'ﾅ'   + 'ﾆ'   + 'ﾇ'   + 'ﾈ'   + 'ﾉ'   + 'ﾊ'   + 'ﾋ'   + 'ﾌ'   + 'ﾍ'   + 'ﾎ'   + 'ﾏ'   + 'ﾐ'   + 'ﾑ' + 'ﾒ'
   + 'ﾓ'   + 'ﾔ'   + 'ﾕ'   + 'ﾖ'   + 'ﾗ' + 'ﾘ'   + 'ﾙ'   + 'ﾚ'   + 'ﾛ'   + 'ﾜ' + 'ﾝ'   + 'ﾞ'   + 'ﾟ';

            c = (char)(0xFFFF & punctuations.IndexOf(c));
            decimal_character = c;
            return decimal_character;
        }

        /// <summary>
        /// Converts text of the form xHH by finding it in a table where every entry is exactly
        /// three characters, so the position divided by 3 is the value: "x1A" sits at 78, and 78 /
        /// 3 = 26. 'x' occurs only at positions divisible by 3, so a match always lines up with an
        /// entry. Only uppercase digits are listed. Text that is not found makes IndexOf return -1,
        /// and -1 / 3 truncates to 0.
        /// </summary>
        private int hexadecimal_to_integer(String s)
        {
            String hex_table = "x00x01x02x03x04x05x06x07x08x09x0Ax0Bx0Cx0Dx0Ex0Fx10x11x12x13x14x15x16x17x18x19x1Ax1Bx1Cx1Dx1Ex1Fx20x21x22x23x24x25x26x27x28x29x2Ax2Bx2Cx2Dx2Ex2Fx30x31x32x33x34x35x36x37x38x39x3Ax3Bx3Cx3Dx3Ex3Fx40x41x42x43x44x45x46x47x48x49x4Ax4Bx4Cx4Dx4Ex4Fx50x51x52x53x54x55x56x57x58x59x5Ax5Bx5Cx5Dx5Ex5Fx60x61x62x63x64x65x66x67x68x69x6Ax6Bx6Cx6Dx6Ex6Fx70x71x72x73x74x75x76x77x78x79x7Ax7Bx7Cx7Dx7Ex7Fx80x81x82x83x84x85x86x87x88x89x8Ax8Bx8Cx8Dx8Ex8Fx90x91x92x93x94x95x96x97x98x99x9Ax9Bx9Cx9Dx9Ex9FxA0xA1xA2xA3xA4xA5xA6xA7xA8xA9xAAxABxACxADxAExAFxB0xB1xB2xB3xB4xB5xB6xB7xB8xB9xBAxBBxBCxBDxBExBFxC0xC1xC2xC3xC4xC5xC6xC7xC8xC9xCAxCBxCCxCDxCExCFxD0xD1xD2xD3xD4xD5xD6xD7xD8xD9xDAxDBxDCxDDxDExDFxE0xE1xE2xE3xE4xE5xE6xE7xE8xE9xEAxEBxECxEDxEExEFxF0xF1xF2xF3xF4xF5xF6xF7xF8xF9xFAxFBxFCxFDxFExFF";
            int position = hex_table.IndexOf(s);
            int integer = position / 3;
            return integer;
        }

        /// <summary>
        /// Parses decimal text with Convert.ToInt32. On any failure the exception text goes to
        /// Error.handler and NOT_CONVERTED is returned, so a caller gets -1 both for the text "-1"
        /// and for a failure.
        /// </summary>
        private int sequence_to_integer(String s)
        {

            int i = NOT_CONVERTED;

            try
            {
                i = Convert.ToInt32(s);
            }
            catch (FormatException e)
            {
                Error.handler(e.ToString());
            }
            catch (Exception e)
            {
                Error.handler(e.ToString());
            }
            return i;
        }

        /// <summary>
        /// Returns the part of a line before the first tab, newline, '|' or single quote.
        /// Everything before it, spaces included, is kept. For "-b\tmake binary" the loop copies
        /// "-" and then "-b", meets the tab and returns "-b". An empty line, or one that starts
        /// with a marker, gives EMPTY.
        /// </summary>
        private String removeComments(String p)
        {
            /* Comments begin from '|', "'" or tab. */
            int length = p.Length;
            String result = EMPTY;

            for (int i = 0; i < length; i++)
            {
                switch (p[i])
                {
                    case '\t':
                        return result;

                    case '\n':
                        return result;

                    case '|':
                        return result;

                    case SINGLE_QUOTE:
                        return result;

                    default:
                        // Result grows by one character per ordinary character, so it always holds
                        // everything scanned so far.
                        result = p.Substring(0, i + 1);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Takes the settings file path, then the table, input and output names, then the
        /// carriage-return, identical-time, no-removing, no-searching, binary-file, skipping and
        /// which-table flags. The single-letter parameter names do not follow the switch letters,
        /// so callers must match arguments by position.
        /// </summary>
        public AcquireFromText(
            String p,
            String b,
            String d,
            String n,
            bool c,
            bool i,
            bool r,
            bool g,
            bool y,
            bool s,
            bool w
            )
        {
            this.parametersText = p;
            this.binary_name = b;
            this.document_name = d;
            this.new_name = n;
            this.carriage_return = c;
            this.identical_time = i;
            this.no_removing = r;
            this.no_searching = g;
            this.produce_binary_file = y;
            this.skip_control_characters = s;
            this.which_table = w;
        }

        /// <summary>
        /// Reads the settings file and overwrites fields by line position. It returns true when the
        /// file was read, and false when opening or reading threw; in that case the exception text
        /// goes to Error.handler and any line not yet read leaves its field as it was.
        /// GetEncoding(932) sits outside the try, and Main registers the code pages provider before
        /// calling this because .NET Core only supplies code page 932 after that registration.
        /// </summary>
        public bool acquiring()
        {
            bool result = true;
            Encoding encoding = Encoding.GetEncoding(932);
            int lines = 0;

            try
            {
                using StreamReader sr = new StreamReader(parametersText, encoding);
                String text;
                while ((text = sr.ReadLine()) != null)
                {
                    // Comments are stripped before the count, so a line holding only a comment
                    // still uses up its position.
                    text = removeComments(text);

                    lines++;
                    switch (lines)
                    {
                        case 1:
                            // The first three lines are taken verbatim, even when empty. An empty
                            // second line leads Main to standard input unless a file name is given
                            // on the command line.
                            binary_name = text;
                            break;

                        case 2:
                            document_name = text;
                            break;

                        case 3:
                            new_name = text;
                            break;

                        case 4:
                            // On every flag line, the named switch or any unrecognised text,
                            // including an empty line, sets the flag, and only "0" clears it. On
                            // the fourth line, "-b" or "yes" gives produce_binary_file true, while
                            // "0" gives false.
                            if (TEMPORARY_BINARY_FILE.CompareTo(text) == 0)
                            {
                                produce_binary_file = true;
                            }
                            else if (ZERO.CompareTo(text) == 0)
                            {
                                produce_binary_file = false;
                            }
                            else
                            {
                                produce_binary_file = true;
                            }
                            break;

                        case 5:
                            // The fifth line has two explicit spellings: "-CRLF" sets
                            // carriage_return, "-LF" or "0" clears it, and anything else sets it.
                            if (CRLF.CompareTo(text) == 0)
                            {
                                carriage_return = true;
                            }
                            else if (LF.CompareTo(text) == 0)
                            {
                                carriage_return = false;
                            }
                            else if (ZERO.CompareTo(text) == 0)
                            {
                                carriage_return = false;
                            }
                            else
                            {
                                carriage_return = true;
                            }
                            break;

                        case 6:
                            if (DO_NOT_SEARCH_TABLE.CompareTo(text) == 0)
                            {
                                no_searching = true;
                            }
                            else if (ZERO.CompareTo(text) == 0)
                            {
                                no_searching = false;
                            }
                            else
                            {
                                no_searching = true;
                            }
                            break;

                        case 7:
                            if (SKIPPING.CompareTo(text) == 0)
                            {
                                skip_control_characters = true;
                            }
                            else if (ZERO.CompareTo(text) == 0)
                            {
                                skip_control_characters = false;
                            }
                            else
                            {
                                skip_control_characters = true;
                            }
                            break;

                        case 8:
                            if (IDENTICAL_TIME.CompareTo(text) == 0)
                            {
                                identical_time = true;
                            }
                            else if (ZERO.CompareTo(text) == 0)
                            {
                                identical_time = false;
                            }
                            else
                            {
                                identical_time = true;
                            }
                            break;

                        case 9:
                            if (WHICH_TABLE.CompareTo(text) == 0)
                            {
                                which_table = true;
                            }
                            else if (ZERO.CompareTo(text) == 0)
                            {
                                which_table = false;
                            }
                            else
                            {
                                which_table = true;
                            }
                            break;

                        case 10:
                            if (DO_NOT_REMOVE_TEMPORARY_BINARY_FILE.CompareTo(text) == 0)
                            {
                                no_removing = true;
                            }
                            else if (ZERO.CompareTo(text) == 0)
                            {
                                no_removing = false;
                            }
                            else
                            {
                                no_removing = true;
                            }
                            break;

                        // Lines after the tenth are read but have no effect.
                        default:
                            break;
                    }
                }
                sr.Close();
            }
            catch (IOException e)
            {
                Error.handler(e.ToString());
                result = false;
            }
            catch (Exception e)
            {
                Error.handler(e.ToString());
                result = false;
            }
            return result;
        }

        /// <summary>
        /// These getters return the values left after acquiring; if acquiring has not run, they
        /// return the constructor's arguments.
        /// </summary>
        public bool carriageReturn()
        {
            return carriage_return;
        }

        public bool identicalTime()
        {
            return identical_time;
        }

        public bool noRemoving()
        {
            return no_removing;
        }

        public bool noSearching()
        {
            return no_searching;
        }

        public bool produceBinary()
        {
            return produce_binary_file;
        }

        public bool skipping()
        {
            return skip_control_characters;
        }

        public bool whichTable()
        {
            return which_table;
        }

        public String binaryName()
        {
            return binary_name;
        }

        public String newName()
        {
            return new_name;
        }

        public String textName()
        {
            return document_name;
        }
    }
}
