/*
 * Checks the SjisEuc tool, which converts code page 932 text to EUC-JP through the table
 * MS932~EUC-JP.bin. The facts run the built program through Tool and read SjisEuc.txt or a named
 * output. Files lose their CR bytes by default, while standard input gives CRLF lines. The last
 * theory calls SparseEUC and Regulate.converting directly to pin down the byte rules.
 */
using System;
using System.IO;

namespace Tests
{
    public class SjisEucTests
    {
        /// <summary>
        /// The text mixes ASCII, kanji, a tab, full-width letters, half-width katakana, a circled
        /// digit and the control bytes 0x01 and 0x1A, over two CRLF lines.
        /// </summary>
        const string TEXT = "abc 漢字\tＡＢ\r\nｱｲｳ①\u0001\u001a\r\n";

        static byte[] Euc(string text) => Tool.Euc.GetBytes(text);

        static Tool WithInput()
        {
            var t = new Tool("SjisEuc", Tool.TABLE);
            t.Write("in.txt", TEXT, Tool.Sjis);
            return t;
        }

        [Fact]
        public void ConvertsAFileAndDropsCarriageReturns()
        {
            // Converting a file drops each CR, and -L gives the same bytes.
            var t = WithInput().Run("in.txt");
            Assert.Equal(0, t.Code);
            Assert.Equal(Euc(TEXT.Replace("\r", "")), t.Read("SjisEuc.txt"));
            t.Run("-L", "in.txt", "out.txt");
            Assert.Equal(Euc(TEXT.Replace("\r", "")), t.Read("out.txt"));
        }

        [Fact]
        public void CrlfEndsEveryLineInCarriageReturnAndLineFeed()
        {
            var t = WithInput();
            t.Write("lf.txt", TEXT.Replace("\r", ""), Tool.Sjis);
            // -CRLF writes a CR before every LF of an input that had none.
            t.Run("-CRLF", "lf.txt", "out.txt");
            Assert.Equal(Euc(TEXT), t.Read("out.txt"));
        }

        [Fact]
        public void SkippingDropsControlBytesButKeepsLines()
        {
            // -s removes the tab, 0x01 and 0x1A but keeps line ends. -L- keeps the CR of each
            // CRLF.
            var t = WithInput().Run("-s", "-L-", "in.txt", "out.txt");
            Assert.Equal(Euc("abc 漢字ＡＢ\r\nｱｲｳ①\r\n"), t.Read("out.txt"));
        }

        [Fact]
        public void BinaryGoesThroughTheTemporaryFile()
        {
            // -b passes the output through binary.tmp, which is removed unless -y is given. With
            // -b the input file can also be the output and is overwritten with the result.
            var t = WithInput().Run("-b", "in.txt", "out.txt");
            Assert.Equal(Euc(TEXT.Replace("\r", "")), t.Read("out.txt"));
            Assert.False(t.Has("binary.tmp"));
            t.Run("-b", "-y", "in.txt", "out.txt");
            Assert.Equal(t.Read("out.txt"), t.Read("binary.tmp"));
            t.Run("-b", "in.txt", "in.txt");
            Assert.Equal(Euc(TEXT.Replace("\r", "")), t.Read("in.txt"));
        }

        [Fact]
        public void IdenticalTimeTouchesTheInput()
        {
            var t = WithInput();
            // The input's write time is set far in the past before the run.
            File.SetLastWriteTime(t.PathOf("in.txt"), new DateTime(2001, 1, 1));
            // -t leaves the input's bytes unchanged but brings the write times of input and output
            // within five seconds of each other.
            t.Run("-t", "in.txt", "out.txt");
            Assert.Equal(Tool.Sjis.GetBytes(TEXT), t.Read("in.txt"));
            TimeSpan gap = File.GetLastWriteTime(t.PathOf("out.txt")) - File.GetLastWriteTime(t.PathOf("in.txt"));
            Assert.True(Math.Abs(gap.TotalSeconds) < 5);
        }

        [Fact]
        public void StandardInputGivesCrlfLines()
        {
            // Standard input with LF-only lines comes out with CRLF line ends, and -s there drops
            // the control bytes too.
            var t = WithInput().Run(Tool.Sjis.GetBytes(TEXT.Replace("\r", "")));
            Assert.Equal(0, t.Code);
            Assert.Equal(Euc(TEXT), t.Output);
            t.Run(Tool.Sjis.GetBytes(TEXT), "-s");
            Assert.Equal(Euc("abc 漢字ＡＢ\r\nｱｲｳ①\r\n"), t.Output);
        }

        [Fact]
        public void TableSearchSwitches()
        {
            var t = WithInput().Run("-w", "in.txt");
            Assert.Equal("MS932~EUC-JP.bin is primarily accessible to SjisEuc.\n", t.Text);

            t.Run("-d", "in.txt", "d.txt");
            Assert.NotEqual(0, t.Code);
            Assert.Contains("openClose[0]() error: MS932~EUC-JP.bin", t.Errors);
            Assert.False(t.Has("d.txt"));
            // After a copy sits in the installed folder, -d succeeds, which shows -d limits the
            // search to that folder.
            File.Copy(t.PathOf(Tool.TABLE), t.PathOf(@"C:\sjisEUCjpCS\MS932~EUC-JP.bin"));
            t.Run("-d", "in.txt", "d.txt");
            Assert.Equal(0, t.Code);
            Assert.True(t.Has("d.txt"));
        }

        [Fact]
        public void PriorityTakesLineOneOfACompleteSettingsFile()
        {
            var t = WithInput();
            Directory.CreateDirectory(t.PathOf("sub"));
            File.Move(t.PathOf(Tool.TABLE), t.PathOf("sub/" + Tool.TABLE));
            t.Write("sete.txt", "sub/MS932~EUC-JP.bin\nin.txt\nset.txt\n0\n0\n0\n0\n0\n0\n0\n", Tool.Sjis);
            t.Run("-a", "-w");
            Assert.Equal(0, t.Code);
            Assert.StartsWith("sub/MS932~EUC-JP.bin is primarily accessible", t.Text);
            Assert.Equal(Euc(TEXT.Replace("\r", "")), t.Read("set.txt"));
        }

        [Fact]
        public void NoTableAnywhereWritesNothing()
        {
            var t = new Tool("SjisEuc");
            t.Write("in.txt", TEXT, Tool.Sjis);
            t.Run("in.txt", "out.txt");
            Assert.NotEqual(0, t.Code);
            Assert.Contains("openClose[4]() error: MS932~EUC-JP.bin", t.Errors);
            Assert.False(t.Has("out.txt"));
        }

        [Fact]
        public void SettingsFileGivesNamesAndFlags()
        {
            var t = WithInput();
            // The settings file turns on -b, -CRLF, -s and -y. The next run's -LF and -s- on the
            // command line undo -CRLF and -s.
            t.Write("sete.txt", "MS932~EUC-JP.bin\nin.txt\nset.txt\n-b\n-CRLF\n0\n-s\n0\n0\n-y\n", Tool.Sjis);
            t.Run();
            Assert.Equal(0, t.Code);
            Assert.Equal(Euc("abc 漢字ＡＢ\r\nｱｲｳ①\r\n"), t.Read("set.txt"));
            Assert.True(t.Has("binary.tmp"));
            t.Run("-LF", "-s-", "in.txt", "out.txt");
            Assert.Equal(Euc(TEXT.Replace("\r", "")), t.Read("out.txt"));
        }

        [Fact]
        public void ATableEditedByDiyoIsUsed()
        {
            var t = WithInput();
            // The Diyo tool edits its own copy of the table so that ① converts as １. Copying that
            // table over the folder's table makes SjisEuc write １ for ①.
            var diyo = new Tool("Diyo", Tool.TABLE).Run("-s①", "-e１");
            File.Copy(diyo.PathOf(Tool.TABLE), t.PathOf(Tool.TABLE), true);
            t.Run("in.txt", "out.txt");
            Assert.Equal(Euc(TEXT.Replace("\r", "").Replace("①", "１")), t.Read("out.txt"));
        }

        [Fact]
        public void MissingInputAndVersion()
        {
            // Unlike Hanzen and Narfi, the error names StreamReader. No output file is made.
            var t = new Tool("SjisEuc", Tool.TABLE).Run("nothere.txt", "out.txt");
            Assert.NotEqual(0, t.Code);
            Assert.Contains("StreamReader() error: nothere.txt", t.Errors);
            Assert.False(t.Has("out.txt"));
            t.Run("-V");
            Assert.Equal(1, t.Code);
            Assert.StartsWith("SjisEuc C# Version 1.04", t.Errors);
            t.Run("-VC");
            Assert.Contains("# Every line includes 0Dh.", t.Errors);
        }

        // The conversion rules.

        [Theory]
        [InlineData(new byte[] { 0x88, 0x9F }, new byte[] { 0xB0, 0xA1 }, false, false)]
        [InlineData(new byte[] { 0x41, 0xB1 }, new byte[] { 0x41, 0x8E, 0xB1 }, false, false)]
        [InlineData(new byte[] { 0x85, 0x40 }, new byte[] { (byte)'?' }, false, false)]
        [InlineData(new byte[] { 0x41, 0x88 }, new byte[] { 0x41, 0x88 }, false, false)]
        [InlineData(new byte[] { 0x0D, 0x0A, 0x09 }, new byte[] { 0x0A, 0x09 }, false, false)]
        [InlineData(new byte[] { 0x0D, 0x0A }, new byte[] { 0x0D, 0x0A }, true, false)]
        [InlineData(new byte[] { 0x09, 0x0A, 0x7F, 0x1A, 0x80 }, new byte[] { 0x0A, 0x80 }, false, true)]
        public void ConversionRules(byte[] sjis, byte[] euc, bool carriage_return, bool skipping)
        {
            // Each row converts one byte run. A two-byte pair goes through the table, and
            // half-width kana byte 0xB1 gains a 0x8E prefix. A pair the table does not map comes
            // out as '?'. A lead byte with nothing after it passes through. CR before LF is
            // dropped unless carriage_return is set. Skipping removes 0x09, 0x7F and 0x1A but
            // keeps 0x0A and 0x80.
            var sparse = new SjisEuc.SparseEUC();
            Assert.True(sparse.setting(new SjisEuc.SearchTable(Tool.TABLE, false, false, false)));
            Assert.Equal(euc, SjisEuc.Regulate.converting(sparse, sjis, carriage_return, skipping));
        }
    }
}
