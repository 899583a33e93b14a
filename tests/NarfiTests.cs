/*
 * Checks the Narfi tool, which reshapes delimited lines field by field. It can keep the first
 * fields, pick fields by bit pattern or range, reverse their order, pull numbers out of a field,
 * and remove control characters, marks or letters. Most facts run the built program through Tool
 * with no table files, reading Narfi.txt, the default output. The last tests call Dividing,
 * DividingExceptDakuten and DividingEditing directly on strings.
 */
using System.Text;
using Narfi;

namespace Tests
{
    public class NarfiTests
    {
        /// <summary>
        /// Two CRLF lines of six fields. They mix a decimal inside text, a negative number, kanji,
        /// hiragana, a full-width ？, ASCII letters and half-width letters with marks.
        /// </summary>
        const string WIDE = "1,約12.5kg,三,ｶﾞｷﾞ,e,f\r\n2,-3.75,むｶﾞ？HI,ｱｲ,x,y\r\n";

        static Tool Wide(string text = WIDE, Encoding encoding = null)
        {
            var t = new Tool("Narfi");
            t.Write("wide.txt", text, encoding ?? Tool.Sjis);
            return t;
        }

        static string Lines(params string[] lines) => string.Join("\n", lines) + "\n";

        static string Read(Tool t, string name, Encoding encoding = null) => (encoding ?? Tool.Sjis).GetString(t.Read(name));

        [Fact]
        public void KeepsTheFirstFields()
        {
            // -c4 keeps fields 1 to 4 and ends lines with LF. A named output file and standard
            // input under an SJIS locale must give the same text as Narfi.txt.
            var t = Wide().Run("-c4", "wide.txt");
            Assert.Equal(0, t.Code);
            Assert.Equal(Lines("1,約12.5kg,三,ｶﾞｷﾞ", "2,-3.75,むｶﾞ？HI,ｱｲ"), Read(t, "Narfi.txt"));
            t.Run("-c4", "wide.txt", "narrow.txt");
            Assert.Equal(Read(t, "Narfi.txt"), Read(t, "narrow.txt"));
            t.In("SJIS").Run(t.Read("wide.txt"), "-c4");
            Assert.Equal(Read(t, "Narfi.txt"), Tool.Sjis.GetString(t.Output));
        }

        [Fact]
        public void PicksFieldsByBitsOrRange()
        {
            // Each digit of -b1011 stands for one field in order, and 0 drops that field, so field
            // 2 is gone. -i3-2 keeps fields 2 and 3 in their own order even though the range is
            // written high to low.
            var t = Wide().Run("-c4", "-b1011", "wide.txt");
            Assert.Equal(Lines("1,三,ｶﾞｷﾞ", "2,むｶﾞ？HI,ｱｲ"), Read(t, "Narfi.txt"));
            t.Run("-c4", "-i3-2", "wide.txt");
            Assert.Equal(Lines("約12.5kg,三", "-3.75,むｶﾞ？HI"), Read(t, "Narfi.txt"));
        }

        [Fact]
        public void ReversesTheFields()
        {
            // -r reverses all six fields of each line without needing -c.
            var t = Wide().Run("-r", "wide.txt");
            Assert.Equal(Lines("f,e,ｶﾞｷﾞ,三,約12.5kg,1", "y,x,ｱｲ,むｶﾞ？HI,-3.75,2"), Read(t, "Narfi.txt"));
        }

        [Fact]
        public void ExtractsTheNumberOfAField()
        {
            // -e2 puts the decimal number found in field 2 in place of the field, so 約12.5kg gives
            // 12.5. -n2 keeps only the digits before the point, so -3.75 gives -3.
            var t = Wide().Run("-c2", "-e2", "wide.txt");
            Assert.Equal(Lines("1,12.5", "2,-3.75"), Read(t, "Narfi.txt"));
            t.Run("-c2", "-n2", "wide.txt");
            Assert.Equal(Lines("1,12", "2,-3"), Read(t, "Narfi.txt"));
        }

        [Fact]
        public void RemovesControlCharactersFromOneField()
        {
            // -o2 removes the tab, 0x01 and 0x7F from field 2 only. The 0x01 in field 1 and the
            // tab in field 3 stay.
            var t = Wide("a\u0001,b\tc\u0001d\u007f,e\tf\n").Run("-o2", "wide.txt");
            Assert.Equal("a\u0001,bcd,e\tf\n", Read(t, "Narfi.txt"));
        }

        [Fact]
        public void ReplacesKatakanaOfOneField()
        {
            // -k4 with -a_ replaces each half-width character of field 4, marks included, with an
            // underscore, so ｶﾞｷﾞ becomes four underscores.
            var t = Wide().Run("-k4", "-a_", "wide.txt");
            Assert.Equal(Lines("1,約12.5kg,三,____,e,f", "2,-3.75,むｶﾞ？HI,__,x,y"), Read(t, "Narfi.txt"));
        }

        [Fact]
        public void RemovesSoundMarksOrHAndI()
        {
            var t = Wide().Run("-d3", "wide.txt");
            Assert.Equal(Lines("1,約12.5kg,三,ｶﾞｷﾞ,e,f", "2,-3.75,むｶ？HI,ｱｲ,x,y"), Read(t, "Narfi.txt"));
            t.Run("-d3", "-p", "wide.txt");
            Assert.Equal(Lines("1,約12.5kg,三,ｶﾞｷﾞ,e,f", "2,-3.75,むｶﾞ？,ｱｲ,x,y"), Read(t, "Narfi.txt"));
        }

        [Fact]
        public void QuotedCommasDisappear()
        {
            // -q treats the quoted comma as data and removes it from the output.
            var t = Wide("a,\"1,234\",b\n").Run("-q", "wide.txt");
            Assert.Equal("a,\"1234\",b\n", Read(t, "Narfi.txt"));
        }

        [Fact]
        public void Separators()
        {
            var t = Wide("a|b,c|d\n");
            // With the pipe as separator the fields are a, b,c and d, so -c2 keeps a|b,c.
            t.Run("-c2", @"-s\l", "wide.txt");
            Assert.Equal("a|b,c\n", Read(t, "Narfi.txt"));
            t.Run("-c2", @"-s\x7C", "wide.txt");
            Assert.Equal("a|b,c\n", Read(t, "Narfi.txt"));
            t.Write("tab.txt", "a\tb\tc\n", Tool.Sjis);
            t.Run("-c2", @"-s\t", "tab.txt");
            Assert.Equal("a\tb\n", Read(t, "Narfi.txt"));
            t.Write("wide.csv", "a|b,c|d\n", Tool.Sjis);
            // A .csv input keeps the comma as separator despite -s\l, so a|b is field 1. With -x-
            // the pipe applies and field 1 is only a.
            t.Run("-c1", @"-s\l", "wide.csv");
            Assert.Equal("a|b\n", Read(t, "Narfi.txt"));
            t.Run("-c1", @"-s\l", "-x-", "wide.csv");
            Assert.Equal("a\n", Read(t, "Narfi.txt"));
        }

        [Fact]
        public void PrintsTheLinesOfAnotherFieldCount()
        {
            const string lines = "a,b,c\nd,e\nf,g,h\ni,j,k,l\n";
            // Lines of three fields are passed over. d,e and i,j,k,l are listed on standard
            // output, both from a file and from standard input.
            var t = Wide(lines).Run("-c255", "-f", "wide.txt");
            Assert.Equal(0, t.Code);
            Assert.Equal(Lines("d,e", "i,j,k,l"), t.Text);
            t.Run(Encoding.ASCII.GetBytes(lines), "-c255", "-f");
            Assert.Equal(Lines("d,e", "i,j,k,l"), t.Text);
        }

        [Fact]
        public void LineFeedsAndEncodings()
        {
            // The EUC-JP and UTF-8 runs check exact bytes, so the UTF-8 output must have no byte
            // order mark.
            var t = Wide().Run("-c2", "-L", "wide.txt");
            Assert.Equal(Tool.Sjis.GetBytes(Lines("1,約12.5kg", "2,-3.75")), t.Read("Narfi.txt"));
            t.Write("wide.euc", WIDE, Tool.Euc);
            t.Run("-k4", "-u", "wide.euc");
            Assert.Equal(Tool.Euc.GetBytes(Lines("1,約12.5kg,三,____,e,f", "2,-3.75,むｶﾞ？HI,__,x,y")), t.Read("Narfi.txt"));
            t.Write("wide.u8", WIDE, new UTF8Encoding(false));
            t.Run("-c2", "-8", "wide.u8");
            Assert.Equal(Encoding.UTF8.GetBytes(Lines("1,約12.5kg", "2,-3.75")), t.Read("Narfi.txt"));
        }

        [Fact]
        public void MissingInputAndVersion()
        {
            // A missing input ends with code 1 and an error naming the file. -V and -VC write to
            // standard error.
            var t = new Tool("Narfi").Run("-c4", "nothere.txt");
            Assert.Equal(1, t.Code);
            Assert.Contains("FileStream() error: nothere.txt", t.Errors);
            t.Run("-V");
            Assert.Equal(1, t.Code);
            Assert.StartsWith("Narfi Version 1.04", t.Errors);
            t.Run("-VC");
            Assert.Contains("# Commas disappear if placed in quotes.", t.Errors);
        }

        // The rules the jobs rest on.

        [Theory]
        [InlineData("a,b,c,d", 2, false, 2, "a,b")]
        [InlineData("a,\"1,2\",b", 3, true, 3, "a,\"12\",b")]
        [InlineData("a,\"1,2\",b", 3, false, 3, "a,\"1,2\"")]
        [InlineData("", 3, false, 1, "")]
        public void SplitterKeepsCountFieldsAndQuotedSeparators(string line, int count, bool quotes, int fields, string united)
        {
            // Narfi's Dividing takes the separator before a byte count. Without quote handling the
            // third row splits a,"1,2",b into a, "1 and 2", and the first three fields join back
            // as a,"1,2".
            var dividing = new Dividing(new FieldsList(), ',', (byte)count, quotes);
            Assert.Equal(fields, dividing.mapping_fields_list(line));
            Assert.Equal(united, dividing.unite(line, true));
        }

        [Fact]
        public void PatternAndBitStrings()
        {
            // supplying_bits(3) gives a pattern keeping all three fields. surge_of_set_bits(4, 2,
            // 3) sets fields 2 to 3 out of 4, which gives 0110. That pattern then keeps b and c.
            var dividing = new Dividing();
            Assert.Equal("111", dividing.supplying_bits(3));
            Assert.Equal("0110", dividing.surge_of_set_bits(4, 2, 3));
            Assert.Equal("b,c", new Dividing(new FieldsList(), "0110", 300, ',', false).unite("a,b,c,d"));
            Assert.Equal("d,c,b,a", new Dividing(new FieldsList(), 300, ',', false).reverse_unite("a,b,c,d"));
        }

        [Theory]
        [InlineData("約12.5kg", "12.5", "12")]
        [InlineData("-3.75", "-3.75", "-3")]
        [InlineData("12.x", "12", "12")]
        [InlineData("abc", "", "")]
        public void NumberExtraction(string field, string decimal_number, string integer)
        {
            // extracting_decimal_from_field rewrites field 2 in place. 12.x yields 12 because no
            // digit follows the point, and abc yields an empty field. Asking for field 3 of a
            // two-field line leaves the line as it was.
            var dividing = new Dividing(new FieldsList(), ',', 2, false);
            dividing.extracting_decimal_from_field("a," + field, 2);
            Assert.Equal("a," + decimal_number, dividing.unite(null, true));
            dividing.extracting_integer_from_field("a," + field, 2);
            Assert.Equal("a," + integer, dividing.unite(null, true));
            dividing.extracting_integer_from_field("a," + field, 3);
            Assert.Equal("a," + field, dividing.unite(null, true));
        }

        [Fact]
        public void ByteWalkKeepsTwoByteCharactersWhole()
        {
            // む is 82 DE and ？ is 81 48: their trail bytes are the marks and 'H'.
            var marks = new DividingExceptDakuten(new FieldsList(), ',', 1, false, '\u00de', '\u00df');
            // The two characters given are removed from the field. む and ？ survive, so a byte that
            // ends a two-byte character is never taken for one of them.
            marks.editing("むｶﾞﾊﾟ", 1);
            Assert.Equal("むｶﾊ", marks.unite(null, true));
            var letters = new DividingExceptDakuten(new FieldsList(), ',', 1, false, 'H', 'I');
            letters.editing("？HIJ", 1);
            Assert.Equal("？J", letters.unite(null, true));
            // DividingEditing with '_' replaces each half-width character, the mark included, so
            // ﾃﾞ becomes two underscores while む stays.
            var kana = new DividingEditing(new FieldsList(), ',', 1, false, '_');
            kana.editing("ﾃﾞむ", 1);
            Assert.Equal("__む", kana.unite(null, true));
        }
    }
}
