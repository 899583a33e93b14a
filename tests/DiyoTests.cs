/*
 * Runs the Diyo tool through the Tool helper and checks its exit code, its output and the table
 * bytes it writes: substitutions, the places searched for the table, the settings file and the
 * version text. A few internal methods are also called directly, one of them by reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Tests
{
    public class DiyoTests
    {
        /// <summary>
        /// Table records are four bytes. The first 158 are keyed by their first byte and the rest
        /// by their first two bytes read big-endian: key C5h matches table[i] alone, key 8740h
        /// matches 87h followed by 40h. Gives null when no record matches.
        /// </summary>
        static byte[] Record(byte[] table, int key)
        {
            for (int i = 0; i < table.Length; i += 4)
                if ((i < 158 * 4 ? table[i] : table[i] << 8 | table[i + 1]) == key)
                    return table[i..(i + 4)];
            return null;
        }

        /// <summary>
        /// Compares a and b record by record at the same offsets; the length of a sets how many
        /// records are compared.
        /// </summary>
        static int ChangedRecords(byte[] a, byte[] b) =>
            Enumerable.Range(0, a.Length / 4).Count(r => !a.AsSpan(r * 4, 4).SequenceEqual(b.AsSpan(r * 4, 4)));

        [Fact]
        public void SubstitutesOneCharacterInTheTable()
        {
            var t = new Tool("Diyo", Tool.TABLE);
            byte[] before = t.Read(Tool.TABLE);
            t.Run("-s①", "-e１");
            Assert.Equal(0, t.Code);
            Assert.Equal("8740 ⇒ 8250\n", t.Text);
            byte[] after = t.Read(Tool.TABLE);
            // The record keeps its key bytes, and only its last two bytes take the new value.
            Assert.Equal(new byte[] { 0x87, 0x40, 0xA3, 0xB1 }, Record(after, 0x8740));
            Assert.Equal(1, ChangedRecords(before, after));
            // A table that cannot be written is a failure.
            Directory.CreateDirectory(t.PathOf("dir.bin"));
            Assert.Equal(1, t.Run("-s①", "-e１", "dir.bin").Code);
        }

        [Fact]
        public void NoTableAnywhereFails()
        {
            // With no table in any place the reported index is 4, the last place, and no table
            // file is created.
            var t = new Tool("Diyo").Run("-s①", "-e１");
            Assert.Equal(1, t.Code);
            Assert.Contains("openClose[4]() error: MS932~EUC-JP.bin", t.Errors);
            Assert.False(t.Has(Tool.TABLE));
        }

        [Fact]
        public void WritesAnotherFileWhenNamed()
        {
            var t = new Tool("Diyo", Tool.TABLE);
            byte[] before = t.Read(Tool.TABLE);
            // A one-byte key fills the first byte of its record with 00h after it; the named
            // output gets the edit while the table it was read from stays unchanged.
            t.Run("-kﾅ", "-aN", "out.bin");
            Assert.Equal(0, t.Code);
            Assert.Equal(new byte[] { 0xC5, 0x00, 0x4E, 0x00 }, Record(t.Read("out.bin"), 0xC5));
            Assert.Equal(before, t.Read(Tool.TABLE));
        }

        [Fact]
        public void EditsThePairsOfAList()
        {
            var t = new Tool("Diyo", Tool.TABLE);
            t.Write("pairs.txt", "①１\n②２\n", Encoding.UTF8);
            t.Run("-f", "pairs.txt", "out.bin");
            Assert.Equal(0, t.Code);
            byte[] after = t.Read("out.bin");
            Assert.Equal(new byte[] { 0x87, 0x40, 0xA3, 0xB1 }, Record(after, 0x8740));
            Assert.Equal(new byte[] { 0x87, 0x41, 0xA3, 0xB2 }, Record(after, 0x8741));
            // Each line of the list edits one record, so exactly two records differ.
            Assert.Equal(2, ChangedRecords(t.Read(Tool.TABLE), after));
            Directory.CreateDirectory(t.PathOf("dir.bin"));
            Assert.Equal(1, t.Run("-f", "pairs.txt", "dir.bin").Code);
            // A list that cannot be read leaves the table unwritten.
            t.Write("short.txt", "①１\n\n②２\n", Encoding.UTF8);
            t.Run("-f", "short.txt", "short.bin");
            Assert.Equal(1, t.Code);
            Assert.False(t.Has("short.bin"));
        }

        [Fact]
        public void WhichTableIsPrintedOnce()
        {
            var t = new Tool("Diyo", Tool.TABLE).Run("-s①", "-e１", "-w");
            // -w prints the name of the found table once, before the substitution line.
            Assert.Equal("MS932~EUC-JP.bin is primarily accessible to Diyo.\n8740 ⇒ 8250\n", t.Text);
        }

        [Fact]
        public void NoSearchingTakesOnlyTheInstalledTable()
        {
            // With -d only the installed directory is tried, so the table in the working directory
            // is not found and index 0 is reported.
            var t = new Tool("Diyo", Tool.TABLE).Run("-s①", "-e１", "-d");
            Assert.Equal(1, t.Code);
            Assert.Contains("openClose[0]() error: MS932~EUC-JP.bin", t.Errors);

            File.Copy(t.PathOf(Tool.TABLE), t.PathOf(@"C:\sjisEUCjpCS\MS932~EUC-JP.bin"));
            File.Delete(t.PathOf(Tool.TABLE));
            // Once the table is at the installed path, -d finds it, and the edited table is still
            // written under the plain table name.
            t.Run("-s①", "-e１", "-d");
            Assert.Equal(0, t.Code);
            Assert.Equal(new byte[] { 0x87, 0x40, 0xA3, 0xB1 }, Record(t.Read(Tool.TABLE), 0x8740));
        }

        [Fact]
        public void PriorityTakesTheTableOfTheSettingsFile()
        {
            var t = new Tool("Diyo", Tool.TABLE);
            Directory.CreateDirectory(t.PathOf("sub"));
            File.Move(t.PathOf(Tool.TABLE), t.PathOf("sub/" + Tool.TABLE));
            t.Write("setting.txt", "sub/MS932~EUC-JP.bin\n", Tool.Sjis);
            // -q takes the table name from the first line of setting.txt, which is read as
            // Shift-JIS, and the edit goes into that table in sub.
            t.Run("-s①", "-e１", "-q", "-w");
            Assert.Equal(0, t.Code);
            Assert.StartsWith("sub/MS932~EUC-JP.bin is primarily accessible to Diyo.", t.Text);
            Assert.Equal(new byte[] { 0x87, 0x40, 0xA3, 0xB1 }, Record(t.Read("sub/" + Tool.TABLE), 0x8740));
        }

        [Fact]
        public void SettingsFileGivesTheEditAndSwitchesWin()
        {
            var t = new Tool("Diyo", Tool.TABLE);
            // Lines give the table name, the normal character and the substitute, then an empty
            // line and two 0 lines that turn noSearching and whichTable off. A run with no
            // arguments uses them, and -s and -e given later replace them.
            t.Write("setting.txt", "MS932~EUC-JP.bin\n①\n１\n\n0\n0\n", Tool.Sjis);
            t.Run();
            Assert.Equal(0, t.Code);
            Assert.Equal("8740 ⇒ 8250\n", t.Text);
            t.Run("-s②", "-e２");
            Assert.Equal("8741 ⇒ 8251\n", t.Text);
        }

        [Fact]
        public void VersionGoesToStandardError()
        {
            // -V exits with 1 and writes only the version; -VC also writes the command examples.
            var t = new Tool("Diyo").Run("-V");
            Assert.Equal(1, t.Code);
            Assert.StartsWith("Diyo C# Version 1.03", t.Errors);
            Assert.DoesNotContain("# Acquire", t.Errors);
            t.Run("-VC");
            Assert.Equal(1, t.Code);
            Assert.Contains("diyo -s① -e１ -q    # Acquire a table name from setting.txt", t.Errors);
        }

        // Rules the jobs rest on.

        [Theory]
        [InlineData("A", 0x41)]
        [InlineData("ｱ", 0xB1)]
        [InlineData("亜", 0x889F)]
        [InlineData("", 0)]
        public void KanjiCodeGivesTheTableKey(string character, int key)
        {
            // kanjiCode is a private instance method: one byte gives itself, two bytes give one
            // big-endian code, and an empty string gives 0.
            MethodInfo kanjiCode = typeof(Diyo.Editing).GetMethod("kanjiCode", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal(key, kanjiCode.Invoke(new Diyo.Editing(), new object[] { character }));
        }

        [Fact]
        public void SettingsLinesKeepTheirLastCharacterAndLoseComments()
        {
            string name = Path.GetTempFileName();
            // A '|' or a tab starts a comment that is cut off, while the character before it
            // stays: "a.bin|comment" gives a.bin.
            File.WriteAllText(name, "a.bin|comment\n①\n１\tcomment\n\n0\n0\n", Tool.Sjis);
            var read = new Diyo.AcquireFromText(name, "", "", "", "", "", true, true);
            Assert.True(read.acquiring());
            Assert.Equal("a.bin", read.newName());
            Assert.Equal("①", read.normalCharacter());
            Assert.Equal("１", read.substituteCharacter());
            Assert.False(read.noSearching());
            Assert.False(read.whichTable());
        }

        [Fact]
        public void PathEntriesAreJoinedWithTheFileName()
        {
            var list = new Diyo.FieldsList();
            // A null Path gives 0 entries, and each entry of a set Path gets a backslash and the
            // file name after it.
            Assert.Equal(0, new Diyo.Dividing(list, ';').complementing_fields_list(null, "t.bin", '\\'));
            Assert.Equal(2, new Diyo.Dividing(list, ';').complementing_fields_list(@"C:\a;D:\b", "t.bin", '\\'));
            Assert.Equal(@"C:\a\t.bin", list.fieldsList(0));
            Assert.Equal(@"D:\b\t.bin", list.fieldsList(1));
        }
    }
}
