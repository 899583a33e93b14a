/*
 * Reads command-line switches into local settings, then hands those settings to one of two
 * processors and exits with that processor's return value. Exact-match switches are checked first,
 * then prefix switches whose trailing text is parsed by Numbered or by punctuation. The first
 * argument that matches neither becomes the input file name, and any later one becomes the output
 * name. With no input file, StandardInput handles standard input; otherwise Line checks the file
 * and DestroyRebuild writes the output. The pair kind and code_start picks the processing method,
 * and outputCRLF picks between the CRLF and _LF variants on the file path.
 */
using System;
using System.Text;

namespace Narfi
{
    class Program
    {
        /// <summary>
        /// Returns true only when everything after the first dot is exactly "csv" or "CSV"; for
        /// example "a.csv" is true, while "data.backup.csv" (tail "backup.csv"), "a.Csv" and a name
        /// with no dot are false.
        /// </summary>
        static bool extensionEqualsCSV(string name)
        {
            bool result = false;
            int n;

            n = name.IndexOf(".");
            if (n >= 0)
            {
                // Skip the dot itself so the comparison sees only the text after it.
                n += 1;
                name = name.Substring(n);
                if ("csv".CompareTo(name) == 0)
                {
                    result = true;
                }
                else
                {
                    if ("CSV".CompareTo(name) == 0)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /* 区切り文字の特殊な処理 */
        static char punctuation(string s, int q)
        {
            // Turns the character at position q of an option argument into a single char; callers
            // pass 2 to skip a two-character prefix such as "-s". A position out of range gives
            // ',', so a bare "-s" or "-a" yields a comma.
            char a;
            char delimiter = ',';

            int result;
            if(q < 0)
            {
                return ',';
            }
            if(q < s.Length)
            {
                a = s[q];
            }
            else
            {
                return ',';
            }

            if(a == '\\')
            {
                // The escape needs a character after the backslash; without one it gives a comma.
                q += 1;
                if(q >= s.Length)
                {
                    return ',';
                }
                a = s[q];
                switch (a)
                {
                    case 'l':
                        return '\u007c';
                    case 's':
                        return '\u0020';
                    case 't':
                        return '\u0009';

                    case 'A':
                    case '\u00cd':
                        return '\u003c'; /* < &#x3c; */

                    case 'v':
                        return '\u003e'; /* > &#x3e; */

                    // q still points at the 'x', so the three characters taken are 'x' plus two
                    // hex digits, the same form as each entry in hexadecimal_to_integer's table;
                    // for "-s\x2C" the substring is "x2C".
                    case 'x':
                        string hexadecimal;
                        if(q + 3 > s.Length)
                        {
                            return ',';
                        }
                        hexadecimal = s.Substring(q, 3);
                        // Masking keeps the value inside the char range before the cast.
                        result = 65535 & hexadecimal_to_integer(hexadecimal);
                        delimiter = (char)result;
                        return delimiter;
                    default:
                        return ',';
                }
            }

            // A plain character becomes its position in this lookup string. A space is found at
            // index 0 and so gives '\0'. A character not in the string gives IndexOf -1, which the
            // mask turns into 65535.
            result = 65535 & ("                                 !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~" +
                /* 半角カナ FF61-FF9F */
                "                                  ｡｢｣､･ｦｧｨｩｪｫｬｭｮｯｰｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜﾝﾞﾟ").IndexOf(a);

            delimiter = (char)result;
            return delimiter;
        }

        /// <summary>
        /// Finds s in a table of three-character entries "x00" to "xFF" and divides the position by
        /// 3. Every 'x' sits at a multiple of 3, so a match for a string starting with 'x' lands on
        /// an entry boundary: "x2C" is found at 132, giving 44.
        /// </summary>
        static int hexadecimal_to_integer(string s)
        {
            int r;
            r = ("x00x01x02x03x04x05x06x07x08x09x0Ax0Bx0Cx0Dx0Ex0F" +
                "x10x11x12x13x14x15x16x17x18x19x1Ax1Bx1Cx1Dx1Ex1F" +
                "x20x21x22x23x24x25x26x27x28x29x2Ax2Bx2Cx2Dx2Ex2F" +
                "x30x31x32x33x34x35x36x37x38x39x3Ax3Bx3Cx3Dx3Ex3F" +
                "x40x41x42x43x44x45x46x47x48x49x4Ax4Bx4Cx4Dx4Ex4F" +
                "x50x51x52x53x54x55x56x57x58x59x5Ax5Bx5Cx5Dx5Ex5F" +
                "x60x61x62x63x64x65x66x67x68x69x6Ax6Bx6Cx6Dx6Ex6F" +
                "x70x71x72x73x74x75x76x77x78x79x7Ax7Bx7Cx7Dx7Ex7F" +
                "x80x81x82x83x84x85x86x87x88x89x8Ax8Bx8Cx8Dx8Ex8F" +
                "x90x91x92x93x94x95x96x97x98x99x9Ax9Bx9Cx9Dx9Ex9F" +
                "xA0xA1xA2xA3xA4xA5xA6xA7xA8xA9xAAxABxACxADxAExAF" +
                "xB0xB1xB2xB3xB4xB5xB6xB7xB8xB9xBAxBBxBCxBDxBExBF" +
                "xC0xC1xC2xC3xC4xC5xC6xC7xC8xC9xCAxCBxCCxCDxCExCF" +
                "xD0xD1xD2xD3xD4xD5xD6xD7xD8xD9xDAxDBxDCxDDxDExDF" +
                "xE0xE1xE2xE3xE4xE5xE6xE7xE8xE9xEAxEBxECxEDxEExEF" +
                "xF0xF1xF2xF3xF4xF5xF6xF7xF8xF9xFAxFBxFCxFDxFExFF").IndexOf(s);
            // If s is not found, IndexOf gives -1, and integer division truncates toward zero, so
            // the result is 0, the same as for "x00". Lowercase hex such as "x2c" is not in the
            // table and ends up here.
            r /= 3;

            return r;
        }

        static void Main(string[] args)
        {
            // Registering the code-pages provider is needed before the GetEncoding calls below;
            // without it the "euc-jp" and 932 encodings are not available on .NET Core.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            bool outputCRLF = true;  //出力は、CRLF形式
            bool extensionCSV = true; //CSV形式を、拡張子で判定するフラグ
            bool counting = false;   // -f
            bool isCSV = false;
            bool file_expected = true; //最初の引数は入力ファイル名
            bool remove_separators = false; // -q
            bool way_of_arranging = false;  // -r
            bool substituted = false;       // -p
            bool picking = false;           // -i
            char kigo = '_';         //迂回符号
            char delimiter = ',';    //一字データの区切り文字

            Dividing division = new Dividing();
            Encoding euc = Encoding.GetEncoding("euc-jp");
            Encoding shiftjis = Encoding.GetEncoding(932);  //932コードページはShif-JIS
            // Output starts as Shift-JIS with CRLF. -u and -8 switch the encoding and also set LF,
            // so a later -CRLF or -L- can bring CRLF back.
            Encoding code = shiftjis;
            Encoding utf8 = Encoding.UTF8;

            Guide guide = new Guide();

            int n = 1;
            // kind chooses the method for a nonzero code_start: 1 -e, 2 -n, 3 -o, 4 -k, 5 -d. Only
            // the last such switch counts, since each one overwrites both variables.
            int kind = 0;       //処理の種類/-e,-n,-o,-k,-d
            int code_start = 0; //桁位置/-e,-n,-o,-k,-d
            int surge = 3 * 1024; //-c byte/スルー・パス・ビット

            // The _s copies hold the ordered range actually used after parsing; the plain
            // variables receive the raw numbers from -i.
            int pick_start_s = 1;
            int pick_start = pick_start_s;
            int pick_after_s = 1;
            int pick_after = pick_after_s;

            int select = 0;

            // backup is built from the default surge before any -c is read, so it does not follow
            // a later change of surge.
            string backup = division.supplying_bits(surge);
            string fillBits = backup;
            string given;

            string file_name = "";  //入力ファイルの名称
            string output = "Narfi.txt"; //出力ファイルの名称

            // Switch order matters: each argument overwrites earlier settings, and -b reads surge
            // as set by any -c before it.
            foreach (string s in args)
            {
                switch (s)
                {
                    case "-f":
                        counting = true;
                        continue;
                    case "-CRLF":
                        outputCRLF = true;
                        continue;
                    case "-x-":
                        extensionCSV = false;
                        continue;
                    case "-L-":     //出力は CRLF
                        outputCRLF = true;
                        continue;
                    case "-LF":     //出力は LF
                        outputCRLF = false;
                        continue;
                    case "-L":     //出力は LF
                        outputCRLF = false;
                        continue;
                    case "-u":
                        outputCRLF = false;
                        code = euc;
                        continue;
                    case "-p":
                        substituted = true;
                        continue;
                    case "-q":
                        remove_separators = true;
                        continue;
                    case "-r":
                        way_of_arranging = true;
                        continue;
                    case "-8":
                        outputCRLF = false;
                        code = utf8;
                        continue;

                    case "-VC":
                        // Environment.Exit does not return, so the version switches end the
                        // program with versionGuide's result, and the arguments after them are not
                        // read.
                        select = guide.versionGuide(1.04, true);
                        Environment.Exit(select);
                        continue;

                    case "-V":
                        select = guide.versionGuide(1.04, false);
                        Environment.Exit(select);
                        continue;
                }

                // The replacement character of -a, like the delimiter of -s, starts after the
                // two-character prefix.
                if (s.IndexOf("-a") == 0)
                {
                    kigo = punctuation(s, 2);
                    continue;
                }

                // The text after "-b" becomes fillBits. Text of at least surge characters is cut
                // to surge; shorter text keeps backup from position n onward. For example, "-b101"
                // keeps the characters of backup from index 3 on after "101".
                if (s.IndexOf("-b") == 0)
                {
                    int pp;
                    pp = s.IndexOf("-b") + 2;
                    given = s.Substring(pp);
                    n = given.Length;
                    if (n >= surge)
                    {
                        fillBits = given.Substring(0, surge);
                    }
                    else
                    {
                        fillBits = given + backup.Substring(n);
                    }

                    continue;
                }

                // When Numbered reports number() as -1, it is taken as absent and surge goes back
                // to 3 * 1024. If parameter() is not "-c", surge is reset and the argument falls
                // through. No later prefix test matches it, so it is taken as a file name.
                if (s.IndexOf("-c") == 0)
                {
                    Numbered instance;
                    instance = new Numbered(s);
                    surge = instance.number();
                    if ("-c".CompareTo(instance.parameter()) == 0)
                    {
                        if (surge == -1)
                        {
                            surge = 3 * 1024;
                        }
                        continue;
                    }
                    else
                    {
                        surge = 3 * 1024;
                    }
                }

                // -d, -e, -n, -o and -k all follow the same pattern. A number sets code_start and
                // kind, and -1 clears both to 0. An argument whose parameter() does not match
                // resets both and falls through to be read as a file name. For example, "-d0" sets
                // kind 5 but leaves code_start 0, so the plain path below runs.
                if (s.IndexOf("-d") == 0)
                {
                    Numbered instance;
                    instance = new Numbered(s);
                    code_start = instance.number();
                    if ("-d".CompareTo(instance.parameter()) == 0)
                    {
                        if (code_start == -1)
                        {
                            code_start = 0;
                            kind = 0;
                        }
                        else
                        {
                            kind = 5;
                        }
                        continue;
                    }
                    else
                    {
                        code_start = 0;
                        kind = 0;
                    }
                }

                if (s.IndexOf("-e") == 0)
                {
                    Numbered instance;
                    instance = new Numbered(s);
                    code_start = instance.number();
                    if ("-e".CompareTo(instance.parameter()) == 0)
                    {
                        if (code_start == -1)
                        {
                            code_start = 0;
                            kind = 0;
                        }
                        else
                        {
                            kind = 1;
                        }
                        continue;
                    }
                    else
                    {
                        code_start = 0;
                        kind = 0;
                    }
                }

                if (s.IndexOf("-n") == 0)
                {
                    Numbered instance;
                    instance = new Numbered(s);
                    code_start = instance.number();
                    if ("-n".CompareTo(instance.parameter()) == 0)
                    {
                        if (code_start == -1)
                        {
                            code_start = 0;
                            kind = 0;
                        }
                        else
                        {
                            kind = 2;
                        }
                        continue;
                    }
                    else
                    {
                        code_start = 0;
                        kind = 0;
                    }
                }

                // -i needs both numbers: number() gives pick_after, and subnumber() is read only
                // when trimmed_sequence() is true. A subnumber() of -1 turns into the range 0 to
                // 1.
                if (s.IndexOf("-i") == 0)
                {
                    Numbered instance;
                    instance = new Numbered(s);
                    pick_after = instance.number();
                    if (instance.trimmed_sequence())
                    {
                        pick_start = instance.subnumber();
                        if ("-i".CompareTo(instance.parameter()) == 0)
                        {
                            if (pick_start == -1)
                            {
                                pick_start = 0;
                                pick_after = 1;
                            }

                            // The range is stored in ascending order: pick_start 5 and pick_after
                            // 2 give n = -3, so the stored range is start 2, after 5.
                            n = pick_after - pick_start;
                            if (n >= 0)
                            {
                                pick_start_s = pick_start;
                                pick_after_s = pick_after;
                                picking = true;
                            }
                            else /*反対*/
                            {
                                pick_start_s = pick_after;
                                pick_after_s = pick_start;
                                picking = true;
                            }
                            continue;
                        }
                    }
                    // Reached when trimmed_sequence() is false or parameter() does not match.
                    // Picking is turned off, but the argument is not consumed, so it falls through
                    // and can become a file name.
                    pick_start = 0;
                    pick_after = 1;
                    picking = false;
                }

                if (s.IndexOf("-o") == 0)
                {
                    Numbered instance;
                    instance = new Numbered(s);
                    code_start = instance.number();
                    if ("-o".CompareTo(instance.parameter()) == 0)
                    {
                        if (code_start == -1)
                        {
                            code_start = 0;
                            kind = 0;
                        }
                        else
                        {
                            kind = 3;
                        }
                        continue;
                    }
                    else
                    {
                        code_start = 0;
                        kind = 0;
                    }
                }

                if (s.IndexOf("-k") == 0)
                {
                    Numbered instance;
                    instance = new Numbered(s);
                    code_start = instance.number();
                    if ("-k".CompareTo(instance.parameter()) == 0)
                    {
                        if (code_start == -1)
                        {
                            code_start = 0;
                            kind = 0;
                        }
                        else
                        {
                            kind = 4;
                        }
                        continue;
                    }
                    else
                    {
                        code_start = 0;
                        kind = 0;
                    }
                }

                /* 再定義,delimiter */

                if (s.IndexOf("-s") == 0)
                {
                    delimiter = punctuation(s, 2);
                    continue;
                }

                // Only the first unrecognised argument becomes the input file.
                if (file_expected != false)
                {
                    file_name = s;
                    file_expected = false;
                    continue;
                }

                // Each later unrecognised argument replaces the output name, so the last one wins
                // over the default "Narfi.txt".
                output = s;
            }

            if (picking) /* 「-i」オプション */
            {
                // An active -i range replaces fillBits completely, so it takes priority over any
                // -b text, whatever their order on the command line.
                fillBits = division.surge_of_set_bits(surge, pick_start_s, pick_after_s);
            }

            // An empty file_name means no positional argument was given, so input comes from
            // standard input.
            n = file_name.Length;
            if (n == 0)
            {
                StandardInput reader;

                // This path does not take outputCRLF or the .csv check, so the -s or default
                // delimiter is used as parsed.
                reader = new StandardInput(code, fillBits, surge, kigo, delimiter, remove_separators, way_of_arranging);

                // code_start 0 means no column option is in effect. Then -f chooses counting
                // instead of plain output, and kind is ignored.
                if (code_start == 0)
                {
                    if (counting)
                    {
                        select = reader.standard_input_counting();
                    }
                    else
                    {
                        select = reader.standard_input_output();
                    }
                }
                else
                {
                    // Each case passes code_start to the method that kind names. Only case 5 also
                    // takes the -p flag.
                    switch (kind)
                    {
                        case 1:
                            { select = reader.standard_input_extracting_decimal(code_start); }
                            break;

                        case 2:
                            { select = reader.standard_input_extracting_integer(code_start); }
                            break;

                        case 3:
                            { select = reader.standard_input_output(code_start); }
                            break;

                        case 4:
                            { select = reader.standard_input_abolishing(code_start); }
                            break;

                        case 5:
                            { select = reader.standard_input_output_except_dakuten(code_start, substituted); }
                            break;

                    }
                }

                // The standard-input path ends here, so the file processing below runs only when
                // an input file name was given.
                System.Environment.Exit(select);
            }

            {  /* file output stream */
                Line line;

                // Line is built from the chosen encoding and the input name. The two checks below
                // run on it before any output is produced.
                line = new Line(code, file_name);

                // Any exception from either check is printed to the console and ends the program
                // with exit code 1.
                try
                {
                    line.checkBufferSize(true);
                    line.checkLineCount(true);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.ToString());
                    System.Environment.Exit(1);
                }
                // A .csv or .CSV extension forces a comma delimiter, overriding -s.
                if (extensionCSV)
                {
                    // With -x- this check is skipped, and a .csv file keeps the -s delimiter.
                    isCSV = extensionEqualsCSV(file_name);
                    if (isCSV)
                    {
                        delimiter = ',';
                    }
                }

                {
                    DestroyRebuild instance;
                    // DestroyRebuild gets the same settings as StandardInput, plus the input and
                    // output names. Its methods return the program's exit code.
                    instance = new DestroyRebuild(code, file_name, output, fillBits, surge, kigo, delimiter, remove_separators, way_of_arranging);

                    // Counting takes priority over the line-ending choice. The CRLF and LF
                    // variants are chosen only for plain output.
                    if (code_start == 0)
                    {
                        if (counting)
                        {
                            select = instance.counting();
                        }
                        else if (outputCRLF)
                        {
                            select = instance.selecting();
                        }
                        else
                        {
                            select = instance.selecting_LF();
                        }
                    }
                    else
                    {
                        // The two switches below mirror each other. The _LF variant of each method
                        // is used when -L, -LF, -u or -8 is the last line-ending switch given.
                        if (outputCRLF)
                        {
                            switch (kind)
                            {
                                case 1:
                                    { select = instance.selecting_extracting_decimal(code_start); }
                                    break;
                                case 2:
                                    { select = instance.selecting_extracting_integer(code_start); }
                                    break;
                                case 3:
                                    { select = instance.selecting(code_start); }
                                    break;
                                case 4:
                                    { select = instance.selecting_abolishing(code_start); }
                                    break;
                                case 5:
                                    { select = instance.selecting_except_dakuten(code_start, substituted); }
                                    break;
                            }
                        }
                        else
                        {
                            switch (kind)
                            {
                                case 1:
                                    { select = instance.selecting_extracting_decimal_LF(code_start); }
                                    break;
                                case 2:
                                    { select = instance.selecting_extracting_integer_LF(code_start); }
                                    break;
                                case 3:
                                    { select = instance.selecting_LF(code_start); }
                                    break;
                                case 4:
                                    { select = instance.selecting_abolishing_LF(code_start); }
                                    break;
                                case 5:
                                    { select = instance.selecting_except_dakuten_LF(code_start, substituted); }
                                    break;
                            }
                        }
                    } /* kind */
                }
            }
            // select keeps its initial 0 when kind matches no case, so the program then exits with
            // 0.
            System.Environment.Exit(select);
        }

    }
}
