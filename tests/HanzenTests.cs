/*
 * Checks the Hanzen tool, which turns half-width katakana in one field of delimited text into
 * full-width katakana. It does this both by running the built program as a process and by calling
 * its classes directly. Each fact builds a Tool with the kana table copied into a fresh folder and
 * writes the sample as code page 932 bytes. It then chains Run calls on that Tool, so later runs
 * see the files earlier runs left behind. The extern alias is needed because the Hanzen assembly
 * and the SjisEuc assembly both declare SjisEuc.SearchTable, and the alias keeps the two names
 * apart.
 */
extern alias hanzen;

using System.IO;
using System.Text;
using hanzen::Hanzen;
using SearchTable = hanzen::SjisEuc.SearchTable;

namespace Tests
{
    public class HanzenTests
    {
        /// <summary>
        /// Two CRLF-ended lines of three comma fields. Field 1 of the first line mixes half-width
        /// letters with voiced (ﾞ) and semi-voiced (ﾟ) marks. Field 2 mixes them with hiragana and
        /// a kanji. The second line starts with a lone mark that has no letter to join.
        /// </summary>
        const string DATA = "ｶﾞｷﾞﾊﾟﾋﾟｱｲｳﾞ,ｶﾞむ漢,abc\r\nﾞx,ﾊﾟﾎﾟﾀﾞﾃﾞ,ｱ\r\n";
        /// <summary>
        /// Result of converting field 1, the default. ｶﾞ joins into ガ, but ｳﾞ becomes ウ followed by
        /// a full-width ゛, and the lone ﾞ becomes ゛. CRLF comes out as LF.
        /// </summary>
        static readonly string FIELD_1 = Lines("ガギパピアイウ゛,ｶﾞむ漢,abc", "゛x,ﾊﾟﾎﾟﾀﾞﾃﾞ,ｱ");
        /// <summary>
        /// Result of converting only field 2 with -e2, where ｶﾞ becomes ガ and ﾊﾟﾎﾟﾀﾞﾃﾞ becomes
        /// パポダデ.
        /// </summary>
        static readonly string FIELD_2 = Lines("ｶﾞｷﾞﾊﾟﾋﾟｱｲｳﾞ,ガむ漢,abc", "ﾞx,パポダデ,ｱ");
        /// <summary>
        /// Field 2 converted with its marks dropped rather than combined, so ｶﾞ becomes カ and
        /// ﾊﾟﾎﾟﾀﾞﾃﾞ becomes ハホタテ.
        /// </summary>
        static readonly string FIELD_2_REMOVED = Lines("ｶﾞｷﾞﾊﾟﾋﾟｱｲｳﾞ,カむ漢,abc", "ﾞx,ハホタテ,ｱ");

        /// <summary>
        /// Joins with LF and ends with LF, because the tool writes LF line ends even when the input
        /// used CRLF.
        /// </summary>
        static string Lines(params string[] lines) => string.Join("\n", lines) + "\n";

        /// <summary>
        /// Every call gives a new folder holding only the kana table and the sample file, encoded
        /// as code page 932 unless an encoding is given.
        /// </summary>
        static Tool Data(string text = DATA, string name = "data.txt", Encoding encoding = null)
        {
            var t = new Tool("Hanzen", Tool.KANA);
            t.Write(name, text, encoding ?? Tool.Sjis);
            return t;
        }

        static string Read(Tool t, string name, Encoding encoding = null) => (encoding ?? Tool.Sjis).GetString(t.Read(name));

        [Fact]
        public void ConvertsTheKatakanaOfOneField()
        {
            // With only an input name, the result goes to Hanzen.txt. -f3 gives the field count,
            // -e2 picks the field to convert, and a second name sets the output file.
            var t = Data().Run("data.txt");
            Assert.Equal(0, t.Code);
            Assert.Equal(FIELD_1, Read(t, "Hanzen.txt"));
            t.Run("-f3", "-e2", "data.txt", "out.txt");
            Assert.Equal(FIELD_2, Read(t, "out.txt"));
        }

        [Fact]
        public void DropsTheMarksWhenNotCombining()
        {
            // -r2 both picks field 2 and drops the marks, so it gives the same text as -e2
            // combined with -c-.
            var t = Data().Run("-f3", "-r2", "data.txt");
            Assert.Equal(FIELD_2_REMOVED, Read(t, "Hanzen.txt"));
            t.Run("-f3", "-e2", "-c-", "data.txt", "out.txt");
            Assert.Equal(FIELD_2_REMOVED, Read(t, "out.txt"));
        }

        [Fact]
        public void ConvertsStandardInput()
        {
            // Setting LC_ALL to an SJIS locale makes standard input and output use code page 932.
            // With no file names given, the tool reads standard input and writes standard output.
            // -e2 gives FIELD_2 whether or not -f3 is also given.
            var t = Data().In("SJIS");
            byte[] data = t.Read("data.txt");
            t.Run(data, "-e2");
            Assert.Equal(0, t.Code);
            Assert.Equal(FIELD_2, Tool.Sjis.GetString(t.Output));
            t.Run(data, "-f3", "-e2");
            Assert.Equal(FIELD_2, Tool.Sjis.GetString(t.Output));
            t.Run(data, "-r2");
            Assert.Equal(FIELD_2_REMOVED, Tool.Sjis.GetString(t.Output));
        }

        [Fact]
        public void PrintsTheLinesOfAnotherFieldCount()
        {
            const string lines = "a,b\nc\nd,e\nf,g,h\n";
            // Lines of two fields are passed over, while c with one field and f,g,h with three are
            // listed. They go to standard output as text, both for a file and for standard input.
            var t = Data(lines).Run("-f255", "-t", "data.txt");
            Assert.Equal(Lines("c", "f,g,h"), t.Text);
            t.Run(Encoding.ASCII.GetBytes(lines), "-f255", "-t");
            Assert.Equal(Lines("c", "f,g,h"), t.Text);
        }

        [Fact]
        public void InsertedCharacterGoesThroughTheTemporaryFile()
        {
            // -b with the escaped LF routes the output through binary.tmp. The bytes still equal
            // FIELD_2, and the temporary file is gone afterward. Adding -y keeps the temporary
            // file, and it then matches the output.
            var t = Data().Run("-f3", "-e2", @"-b\x0A", "data.txt", "out.txt");
            Assert.Equal(0, t.Code);
            Assert.Equal(Tool.Sjis.GetBytes(FIELD_2), t.Read("out.txt"));
            Assert.False(t.Has("binary.tmp"));
            t.Run("-f3", "-e2", @"-b\x0A", "-y", "data.txt", "out.txt");
            Assert.Equal(t.Read("out.txt"), t.Read("binary.tmp"));
            // -m splits at carriage returns, so the whole line is field 1.
            t.Run("-m", "data.txt", "out.txt");
            // Every half-width letter on the line is converted, including ｶﾞ in field 2 and the
            // final ｱ in field 3.
            Assert.Equal(Lines("ガギパピアイウ゛,ガむ漢,abc", "゛x,パポダデ,ア"), Read(t, "out.txt"));
        }

        [Fact]
        public void LineFeedsInOneBlock()
        {
            // Comparing bytes rather than decoded text shows that -L and -LF write bare LF with
            // nothing added before the first line.
            var t = Data().Run("-L", "data.txt");
            Assert.Equal(Tool.Sjis.GetBytes(FIELD_1), t.Read("Hanzen.txt"));
            t.Run("-LF", "-f3", "-r2", "data.txt");
            Assert.Equal(Tool.Sjis.GetBytes(FIELD_2_REMOVED), t.Read("Hanzen.txt"));
        }

        [Fact]
        public void EucJpAndUtf8()
        {
            // -u reads and writes EUC-JP, and -8 reads and writes UTF-8.
            var t = Data(DATA, "data.euc", Tool.Euc).Run("-u", "data.euc");
            Assert.Equal(FIELD_1, Read(t, "Hanzen.txt", Tool.Euc));
            t.Write("data.u8", DATA, new UTF8Encoding(false));
            t.Run("-8", "-e2", "data.u8");
            // TrimStart lets the check pass whether or not the UTF-8 output begins with a byte
            // order mark.
            Assert.Equal(FIELD_2, Read(t, "Hanzen.txt", Encoding.UTF8).TrimStart('\uFEFF'));
        }

        [Fact]
        public void Separators()
        {
            // The \l and \x7C escapes both name the pipe, so ｱ is field 1 and ｲ,ｳ is field 2, and
            // both of its letters are converted.
            var t = Data("ｱ|ｲ,ｳ\n").Run("-e2", @"-s\l", "data.txt");
            Assert.Equal("ｱ|イ,ウ\n", Read(t, "Hanzen.txt"));
            t.Run("-e2", @"-s\x7C", "data.txt");
            Assert.Equal("ｱ|イ,ウ\n", Read(t, "Hanzen.txt"));
            t.Write("data.csv", "ｱ|ｲ,ｳ\n", Tool.Sjis);
            // For a .csv input the comma stays the separator despite -s\l, so field 2 is only ｳ.
            // -x- lifts that rule and the pipe applies again.
            t.Run("-e2", @"-s\l", "data.csv");
            Assert.Equal("ｱ|ｲ,ウ\n", Read(t, "Hanzen.txt"));
            t.Run("-e2", @"-s\l", "-x-", "data.csv");
            Assert.Equal("ｱ|イ,ウ\n", Read(t, "Hanzen.txt"));
            t.Write("q.txt", "a,\"ｱ,ｲ\",ｳ\n", Tool.Sjis);
            // With -q a quoted field keeps its comma as data and loses it on output, so "ｱ,ｲ"
            // becomes "アイ" as field 2 while ｳ in field 3 stays half-width.
            t.Run("-e2", "-q", "q.txt");
            Assert.Equal("a,\"アイ\",ｳ\n", Read(t, "Hanzen.txt"));
        }

        [Fact]
        public void TableSearchSwitches()
        {
            // -w prints which table file the tool would open.
            var t = Data().Run("-w", "data.txt");
            Assert.Equal("Hankaku~Zenkaku_katakana.bin is primarily accessible to Hanzen.\n", t.Text);
            // With -d and the table only in the working folder, the tool fails naming the table
            // and creates no output file.
            t.Run("-d", "data.txt", "d.txt");
            Assert.NotEqual(0, t.Code);
            Assert.Contains("openClose[0]() error: Hankaku~Zenkaku_katakana.bin", t.Errors);
            Assert.False(t.Has("d.txt"));
            // The installed path comes before the current folder.
            File.Copy(t.PathOf(Tool.KANA), t.PathOf(@"C:\hanzenCS\" + Tool.KANA));
            t.Run("-d", "-w", "data.txt", "d.txt");
            Assert.Equal(0, t.Code);
            Assert.StartsWith(@"C:\hanzenCS\Hankaku~Zenkaku_katakana.bin is primarily", t.Text);
            Assert.Equal(FIELD_1, Read(t, "d.txt"));
        }

        [Fact]
        public void PriorityTakesLineElevenOfTheSettingsFile()
        {
            var t = Data();
            Directory.CreateDirectory(t.PathOf("sub"));
            File.Move(t.PathOf(Tool.KANA), t.PathOf("sub/" + Tool.KANA));
            t.Write("hanzense.txt", "data.txt\nset.txt\n1\n0\n-s,\n0\n0\n0\n0\n0\nsub/Hankaku~Zenkaku_katakana.bin\n0\n", Tool.Sjis);
            t.Run("-a", "-w");
            Assert.Equal(0, t.Code);
            Assert.StartsWith("sub/Hankaku~Zenkaku_katakana.bin is primarily accessible to Hanzen.", t.Text);
            Assert.Equal(FIELD_1, Read(t, "set.txt"));
        }

        [Fact]
        public void NoTableAnywhereWritesNothing()
        {
            // No table is copied into the folder, so the search fails at its last step and no
            // output file is made.
            var t = new Tool("Hanzen");
            t.Write("data.txt", DATA, Tool.Sjis);
            t.Run("data.txt", "out.txt");
            Assert.NotEqual(0, t.Code);
            Assert.Contains("openClose[4]() error", t.Errors);
            Assert.False(t.Has("out.txt"));
        }

        [Fact]
        public void SettingsFileGivesTheJob()
        {
            var t = Data();
            // Run with no arguments, the tool takes its job from hanzense.txt: field 2, comma
            // separator, -c- and LF line ends, which gives FIELD_2_REMOVED.
            t.Write("hanzense.txt", "data.txt\nset.txt\n2\n0\n-s,\n0\n-c-\n0\n0\n0\nHankaku~Zenkaku_katakana.bin\n-LF\n", Tool.Sjis);
            t.Run();
            Assert.Equal(0, t.Code);
            Assert.Equal(FIELD_2_REMOVED, Read(t, "set.txt"));
            // Here the settings give -b with an escaped LF and -y, so binary.tmp is kept after the
            // run.
            t.Write("hanzense.txt", "data.txt\nset.txt\n2\n-b\\x0A\n-s,\n0\n0\n-y\n0\n0\nHankaku~Zenkaku_katakana.bin\n0\n", Tool.Sjis);
            t.Run();
            Assert.Equal(FIELD_2, Read(t, "set.txt"));
            Assert.True(t.Has("binary.tmp"));
            // Names and -e1 on the command line take the place of the settings file's job.
            t.Run("-e1", "data.txt", "other.txt");
            Assert.Equal(FIELD_1, Read(t, "other.txt"));
            t.Write("tab.txt", "ｱ\tｲ\n", Tool.Sjis);
            // A settings file of only five lines is enough. \t makes the tab the separator, so
            // only the second field is converted.
            t.Write("hanzense.txt", "tab.txt\nset.txt\n2\n0\n-s\\t\n", Tool.Sjis);
            t.Run();
            Assert.Equal("ｱ\tイ\n", Read(t, "set.txt"));
        }

        [Fact]
        public void MissingInputAndHelp()
        {
            // A missing input file ends with exit code 1 and an error naming the file.
            var t = new Tool("Hanzen", Tool.KANA).Run("nothere.txt");
            Assert.Equal(1, t.Code);
            Assert.Contains("FileStream() error: nothere.txt", t.Errors);
            // --help writes the usage to standard error with code 1, -U sends it to standard
            // output, and -V and -VC write to standard error.
            t.Run("--help");
            Assert.Equal(1, t.Code);
            Assert.Contains("hanzen -U --help > file", t.Errors);
            t.Run("-VC");
            Assert.Contains("# Skip combining characters.", t.Errors);
            t.Run("-U", "--help");
            Assert.Equal(1, t.Code);
            Assert.Contains("hanzen -f3 -r2 csv", t.Text);
            t.Run("-V");
            Assert.Equal(1, t.Code);
            Assert.StartsWith("Hanzen C# Version 1.03", t.Errors);
        }

        // The rules the jobs rest on.

        [Theory]
        [InlineData("ｶﾞﾀﾞ", "ガダ")]
        [InlineData("ﾊﾟﾎﾟ", "パポ")]
        [InlineData("ｱﾞｶﾟﾞ", "ア゛カ゜゛")]
        [InlineData("むﾞ", "む゛")]
        public void CombiningSoundMarks(string field, string converted)
        {
            // The table is loaded through SearchTable with every switch off, and setting returns
            // true when loading succeeds.
            var kana = new SparseKana();
            Assert.True(kana.setting(new SearchTable(Tool.KANA, false, false, false)));
            // Two comma fields without quote handling. editing converts field 2 and unite(null,
            // true) joins the kept fields. ｱﾞ has no voiced form, so it becomes ア then ゛. Hiragana
            // む never combines, so its mark becomes ゛ on its own.
            var editing = new DividingEditing(new FieldsList(), ',', 2, false, kana);
            editing.editing("a," + field, 2);
            Assert.Equal("a," + converted, editing.unite(null, true));
        }

        [Theory]
        [InlineData("a,b,c,d", 2, false, 2, "a,b")]
        [InlineData("a,\"1,2\",b", 3, true, 3, "a,\"12\",b")]
        [InlineData("", 3, false, 1, "")]
        public void SplitterKeepsCountFieldsAndQuotedSeparators(string line, int count, bool quotes, int fields, string united)
        {
            // Hanzen's Dividing takes the count before the separator. mapping_fields_list returns
            // how many fields it keeps, up to the count. With quotes, "1,2" stays one field and
            // unite drops its comma. An empty line still counts as one field.
            var dividing = new Dividing(new FieldsList(), count, ',', quotes);
            Assert.Equal(fields, dividing.mapping_fields_list(line));
            Assert.Equal(united, dividing.unite(line, true));
        }
    }
}
