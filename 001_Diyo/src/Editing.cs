/*
 * Rewrites the lookup table file. It finds the table by a five-step search and copies its
 * fixed-size records into a temporary file, replacing the value bytes of any record whose key
 * matches a requested character. It then copies the temporary file over the output name.
 * editRecord handles one normal/substitute pair and editManyRecords a list of pairs read from a
 * text file. Both first have SparseEUC run the same search and load the table, because the
 * replacement bytes are the ones stored there for the substitute character. kanjiCode turns each
 * character into the code that is compared with the record keys.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace Diyo
{

internal class Editing
{
    const bool     PLEASE_CHECK     = true;
    const int      BLOCK_SIZE       = 1024;
    const int      DATA_ARRAY_LIMIT = 906; // (20 + 50 + 85 + 89 + 94 + 83 + 85 + 86 + 89 + 81 + 48)  = 906
    const int      DOUBLE_KANJI     =   4;
    const int      ERROR_CODE       =   1;
    const int      EUC_KANJI_SIZE   =   2;
    const int      FILE_ERROR_CODE  =  -2;
    const int      FINAL_LINE       =   7;
    const int      FIRST_KANJI      = 159; // first part of 2-byte letters
    const int      KANA_KUTEN       = 161; // MIN
    const int      KANA_HANDAKUTEN  = 223; // MAX
    /// <summary>
    /// Every table is handled as exactly this many 4-byte records, read and written in order.
    /// </summary>
    const int      RECORD_COUNT     = 7882;
    const int      SEARCH_COUNT     =   5;
    const int      SEARCH_COUNT_1   =   4;
    const int      SJIS_KANJI_SIZE  =   2;
    const int      YEN_SIZE         =   1;
    const string   C_SJIS_EUC_BIN   = @"C:\sjisEUCjpCS\MS932~EUC-JP.bin";
    const string   EMPTY            = "";
    const string   SETTING_TEXT     = @"setting.txt";
    const string   TEMPORARY_BINARY = @"binary.tmp";
    const string   RIGHT_ARROW      = " ⇒ ";
    const string   SJIS_EUC_BIN     = @"MS932~EUC-JP.bin";
    const string   YEN              = @"\";

    /// <summary>
    /// Pairs read by editManyRecords; the array lives as long as the instance, and only entries 0
    /// through that call's upper are consulted.
    /// </summary>
    NormalSubstitute[] data      = new NormalSubstitute[DATA_ARRAY_LIMIT];

    /// <summary>
    /// Joins the first two bytes big-endian: {0x88, 0x9F} gives 0x889F, which is 34975. Bytes are
    /// unsigned, so the result lies in 0 to 65535.
    /// </summary>
    int inverted(byte[] c)
    {
        int q = c[0];
        q <<= 8;
        q += c[1];
        return q;
    }
    
    /// <summary>
    /// Returns the code of the first character of line in code page 932. A byte below 0x81, above
    /// 0xFC, or in 161 to 223 is returned as is, and any other byte is joined with the byte after
    /// it through inverted. For "A" this gives 0x41, and for bytes 0x88 0x9F it gives 0x889F. Only
    /// the first character counts; an empty string, or a lead byte with nothing after it, gives 0.
    /// </summary>
    int kanjiCode(string line)
    {
        bool kanji = false;

        Encoding enc = Encoding.GetEncoding(932);
        byte[] bytes = enc.GetBytes(line);

        int p = 0;
        int q = 0;
        int result = 0;
        int count = enc.GetByteCount(line);

        byte[] char_code = new byte[DOUBLE_KANJI];
        for (int i = 0; i < count; i++)
            {
            q = bytes[i];
            if (kanji)
                {
                char_code[0] = bytes[p];
                char_code[1] = bytes[i];
                result = inverted(char_code);
                break;
                }
            if (0x81 <= q && q <= 0xfc)
                {
                if (KANA_KUTEN <= q && q <= KANA_HANDAKUTEN)
                    {
                    result = q;
                    break;
                    }
                p = i;
                kanji = true;
                }
            else
                {
                result = q;
                break;
                }
            }

        return result;
    }
    /// <summary>
    /// Applies one pair: each record keyed by normal's code gets the value bytes that SparseEUC
    /// holds for substitute's code, every other record is copied unchanged, and the result lands in
    /// binaryName. Returns false when SparseEUC cannot load, no table is found, or the final copy
    /// fails.
    /// </summary>
    public bool editRecord(SearchTable s, string normal, string substitute, string binaryName, bool no_removing)
    {
        byte[] buffer        = new byte[DOUBLE_KANJI];
        byte[] edited_buffer = new byte[DOUBLE_KANJI];
        int n;

        int start_number = 0;
        OpenCloseFunction[] openClose = new OpenCloseFunction[SEARCH_COUNT];

        string table = C_SJIS_EUC_BIN;

        SparseEUC euc = new SparseEUC();
        // SparseEUC searches with the same SearchTable; if it announces the table it clears
        // whichTable, so the search below stays silent and the message prints once.
        if (!euc.setting(s))
            {
            System.Console.Error.Write("editRecord() error: ");
            System.Console.Error.WriteLine("euc.setting(s)");
            return false;
            }

        openClose[0] = binary_file_in_installed_directory; 
        openClose[1] = binary_file_in_current_directory;
        openClose[2] = binary_file_in_path_directory;
        openClose[3] = locateBinaryAssembly;
        openClose[4] = binary_file_in_selected_directory;

        // With priority set, only the last step, the path named in setting.txt, is tried.
        if (s.priority())
            start_number = SEARCH_COUNT_1;

        // Tries the steps in array order and stops at the first that returns a path. A miss at
        // step 0 ends the search at once when noSearching is set, and a miss at the last step
        // fails the whole edit; misses at steps 1 to 3 just move on.
        for (n = start_number; n < SEARCH_COUNT; n++)
            {
            table = openClose[n]();
            if (table.Length > 0)
                {
                if (!s.whichTable())
                    {
                    break;
                    }
                System.Console.WriteLine(table + " is primarily accessible to Diyo.");
                s.whichTable(false);
                break;
                }
            switch (n)
                {
                case 0:
                    if (s.noSearching())
                        {
                        System.Console.Error.Write("openClose[");
                        System.Console.Error.Write(n);
                        System.Console.Error.Write("]() error: ");
                        System.Console.Error.WriteLine(SJIS_EUC_BIN);
                        return false;
                        }
                    break;
                case SEARCH_COUNT_1:
                    System.Console.Error.Write("openClose[");
                    System.Console.Error.Write(n);
                    System.Console.Error.Write("]() error: ");
                    System.Console.Error.WriteLine(SJIS_EUC_BIN);
                    return false;
                }
            }
        // Both codes are printed as four hex digits, so 0x889F shows as 889F and 0x41 as 0041.
        int kc_n = kanjiCode(normal);
        System.Console.Write(kc_n.ToString("X4"));
        System.Console.Write(RIGHT_ARROW);
        int kc_s = kanjiCode(substitute);
        System.Console.WriteLine(kc_s.ToString("X4"));

        // The temporary file is deleted first because File.OpenWrite does not truncate an existing
        // file, and bytes of a longer old file would otherwise remain after the new records.
        try
            {
            File.Delete(TEMPORARY_BINARY);
            }
        catch (IOException e)
            {
            Error.handler(e.ToString());
            }

        // Going through the temporary file lets binaryName be the very table that was read, since
        // the table is closed before renameBinaryFile deletes binaryName.
        Stream   i_stream = File.OpenRead(table);
        Stream   o_stream = File.OpenWrite(TEMPORARY_BINARY);
        int      key;
        int      j;

        // Each record is 4 bytes: bytes 0 and 1 carry the key and bytes 2 and 3 the value. Records
        // 1 to 158 use byte 0 alone as the key, so a key byte of 0x41 there matches the code of
        // "A"; later records use both key bytes.
        for (j = 1; j <= RECORD_COUNT; j++)
            {
            i_stream.Read(buffer, 0, EUC_KANJI_SIZE * SJIS_KANJI_SIZE);
            if (j < FIRST_KANJI) // 0x9f
                {
                key = buffer[0];
                }
            else
                {
                key = inverted(buffer);
                }

            edited_buffer[0] = buffer[0];
            edited_buffer[1] = buffer[1];

            // Only the value bytes change, and the key bytes are copied as read. If several
            // records share the key, each of them is changed.
            if (key == kc_n)
                { // normal
                edited_buffer[2] = euc.working(kc_s, 0);
                edited_buffer[3] = euc.working(kc_s, 1);
                }
            else
                {
                edited_buffer[2] = buffer[2];
                edited_buffer[3] = buffer[3];
                }
            o_stream.Write(edited_buffer, 0, EUC_KANJI_SIZE * SJIS_KANJI_SIZE);
            }

        i_stream.Close();
        o_stream.Close();

        // renameBinaryFile deletes binaryName before copying, so a nonzero code can leave the
        // output missing or partial; the edit then reports failure.
        if (renameBinaryFile(binaryName, no_removing) != 0)
            return false;

        return true;
    }
    /// <summary>
    /// Applies up to 906 pairs read from the text file, one pair per line, with the normal
    /// character first and the substitute second; any characters after the second are ignored. A
    /// line shorter than two characters throws during the read and rejects the whole list. Each
    /// record is matched against every pair not yet used. The first matching pair supplies the
    /// value bytes and is then marked by sure, so each pair changes at most one record.
    /// </summary>
    public bool editManyRecords(SearchTable s, string text, string binaryName, bool no_removing)
    {
        bool    result = true;
        bool    change = false;

        byte[] buffer        = new byte[DOUBLE_KANJI];
        byte[] edited_buffer = new byte[DOUBLE_KANJI];

        int start_number = 0;
        int i;
        int kc_n;
        int kc_s = 22352;
        int key;
        // Index of the last pair read; it stays -1 for an empty file, so the inner loop never runs
        // and every record is copied as read.
        int upper = -1;
        OpenCloseFunction[] openClose = new OpenCloseFunction[SEARCH_COUNT];

        string table = C_SJIS_EUC_BIN;

        try
            {
            using StreamReader sr  = new StreamReader(text, System.Text.Encoding.Default);

            for (i = 0; i < DATA_ARRAY_LIMIT; i++)
                {
                string readLine = sr.ReadLine();
                if (readLine == null)
                    break;

                string normal    = readLine.Substring(0, 1);
                string substitute = readLine.Substring(1, 1);

                // Each pair starts with pleaseCheck true and takes part in matching until sure
                // clears it.
                data[i] = new NormalSubstitute(normal, substitute, PLEASE_CHECK);
                upper = i;
                }
            sr.Close();
            }
        catch (IOException e1)
            {
            Error.handler(e1.ToString());
            System.Console.Error.Write("StreamReader() error: ");
            System.Console.Error.WriteLine(text);
            result = false;
            }
        catch (Exception e2)
            {
            Error.handler(e2.ToString());
            result = false;
            }
        // A list that could not be read leaves the table as it was.
        if (!result)
            return false;
        SparseEUC euc = new SparseEUC();
        if (!euc.setting(s))
            {
            System.Console.Error.Write("editManyRecords() error: ");
            System.Console.Error.WriteLine("euc.setting(s)");
            return false;
            }

        openClose[0] = binary_file_in_installed_directory;
        openClose[1] = binary_file_in_current_directory;
        openClose[2] = binary_file_in_path_directory;
        openClose[3] = locateBinaryAssembly;
        openClose[4] = binary_file_in_selected_directory;

        if (s.priority())
            start_number = SEARCH_COUNT_1;

        for (i = start_number; i < SEARCH_COUNT; i++)
            {
            table = openClose[i]();
            if (table.Length > 0)
                {
                if (!s.whichTable())
                    {
                    break;
                    }
                System.Console.WriteLine(table + " is primarily accessible to Diyo.");
                s.whichTable(false);
                break;
                }
            switch (i)
                {
                case 0:
                    if (s.noSearching())
                        {
                        System.Console.Error.Write("openClose[");
                        System.Console.Error.Write(i);
                        System.Console.Error.Write("]() error: ");
                        System.Console.Error.WriteLine(SJIS_EUC_BIN);
                        return false;
                        }
                    break;
                case SEARCH_COUNT_1:
                    System.Console.Error.Write("openClose[");
                    System.Console.Error.Write(i);
                    System.Console.Error.Write("]() error: ");
                    System.Console.Error.WriteLine(SJIS_EUC_BIN);
                    return false;
                }
            }
        // All of the file work here is inside the try, so a failure to open the table or the
        // temporary file is reported as false rather than thrown.
        try
            {
            File.Delete(TEMPORARY_BINARY);
            using Stream   i_stream = File.OpenRead(table);
            using Stream   o_stream = File.OpenWrite(TEMPORARY_BINARY);

            int j;

            for (j = 1; j <= RECORD_COUNT; j++)
                {
                i_stream.Read(buffer, 0, EUC_KANJI_SIZE * SJIS_KANJI_SIZE);
                if (j < FIRST_KANJI) // 0x9f
                    {
                    key = buffer[0];
                    }
                else
                    {
                    key = inverted(buffer);
                    }

                edited_buffer[0] = buffer[0];
                edited_buffer[1] = buffer[1];

                int k;
                // Walks the pairs in list order and skips any whose flag is cleared. change is
                // true after the loop only when a match ended it by break, because every other
                // step resets it. With pairs (a,x) and (b,y) and a record keyed by b's code, k=0
                // misses, k=1 matches, kc_s becomes y's code, and pair 1 is retired.
                for (k = 0; k <= upper; k++)
                    {
                    if (data[k].pleaseCheck())
                        {
                        kc_n = kanjiCode(data[k].normalCharacter());
                        if (key == kc_n) // normal
                            {
                            kc_s = kanjiCode(data[k].substituteCharacter());
                            change = true;
                            data[k].sure();
                            break;
                            }
                        change = false;
                        continue;
                        }
                    change = false;
                    }
                if (change)
                    {
                    edited_buffer[2] = euc.working(kc_s, 0);
                    edited_buffer[3] = euc.working(kc_s, 1);
                    }
                else
                    {
                    edited_buffer[2] = buffer[2];
                    edited_buffer[3] = buffer[3];
                    }
                o_stream.Write(edited_buffer, 0, EUC_KANJI_SIZE * SJIS_KANJI_SIZE);
                }

            i_stream.Close();
            o_stream.Close();

            if (renameBinaryFile(binaryName, no_removing) != 0)
                result = false;
            }
        catch (IOException e3)
            {
            Error.handler(e3.ToString());
            System.Console.Error.WriteLine(text);
            result = false;
            }
        catch (Exception e4)
            {
            Error.handler(e4.ToString());
            result = false;
            }
        return result;
    }
    /// <summary>
    /// Copies the temporary file onto name in 1024-byte blocks and returns 0, or returns -2 after
    /// logging any exception. name is deleted first because File.OpenWrite would otherwise keep the
    /// bytes of a longer old file past the copied length. The temporary file is deleted afterwards
    /// unless no_removing is true, and after a failure it stays in place.
    /// </summary>
    public int renameBinaryFile(string name, bool no_removing)
    {
        int result = 0;

        int count;
        byte[] bufl = new byte[BLOCK_SIZE];

        try
            {
            File.Delete(name);

            Stream i_stream = File.OpenRead(TEMPORARY_BINARY);
            Stream o_stream = File.OpenWrite(name);

            while ((count = i_stream.Read(bufl, 0, BLOCK_SIZE)) > 0)
                {
                o_stream.Write(bufl, 0, count);
                }

            i_stream.Close();
            o_stream.Close();

            if (!no_removing)
                File.Delete(TEMPORARY_BINARY);
            }
        catch (IOException f1)
            {
            Error.handler(f1.ToString());
            result = FILE_ERROR_CODE;
            }
        catch (Exception f2)
            {
            Error.handler(f2.ToString());
            result = FILE_ERROR_CODE;
            }

       return result;
    }

    /// <summary>
    /// Returns the bare file name when it opens relative to the current directory; otherwise it
    /// logs the error and returns an empty string.
    /// </summary>
    string binary_file_in_current_directory()
    {
        string result = EMPTY;
        try
        {
        Stream i_stream = File.OpenRead(SJIS_EUC_BIN);

        result = SJIS_EUC_BIN;
        i_stream.Close();
        }
        catch (IOException i)
        {
        Error.handler(i.ToString());
        }
        catch (Exception h)
        {
        Error.handler(h.ToString());
        }

        return result;
    }
    /// <summary>
    /// The same probe, made against the fixed absolute path.
    /// </summary>
    string binary_file_in_installed_directory()
    {
        string result = EMPTY;
        try 
        {
        Stream i_stream = File.OpenRead(C_SJIS_EUC_BIN);
        result = C_SJIS_EUC_BIN;
        i_stream.Close();
        }
        catch (IOException i)
        {
        Error.handler(i.ToString());
        }
        catch (Exception h)
        {
        Error.handler(h.ToString());
        }
        return result;
    }
    /// <summary>
    /// Delegates to CommandPath, which returns an empty string when no Path entry holds the file.
    /// </summary>
    string binary_file_in_path_directory()
    {
        CommandPath d = new CommandPath();

        string result = d.pathName(SJIS_EUC_BIN);
        return result;
    }
    string binary_file_in_selected_directory()
    {
        string result = EMPTY;
        try
        {
        string setting_text;

        StreamReader sr = new StreamReader(SETTING_TEXT, System.Text.Encoding.Default);

        for (int j = 1; j <= FINAL_LINE; j++) // 7
            {
            setting_text = sr.ReadLine();
            if (setting_text == null)
                break;

            switch (j) 
                {
                case 1:
                    result = setting_text;
                    break;
                case FINAL_LINE:
                    result = setting_text;
                    break;
                default:
                    break;
                }
            }
        sr.Close();
        }
        catch (IOException i)
        {
        Error.handler(i.ToString());
        }
        catch (Exception h)
        {
        Error.handler(h.ToString());
        }
        if (result.Length == 0)
            {
            Error.handler("binary_file_in_selected_directory() error: table.Length == 0");
            }
        else
            {
            try
                {
                Stream i_stream = File.OpenRead(result);
                i_stream.Close(); 
                }
            catch (IOException i)
                {
                Error.handler(i.ToString());
                result = EMPTY;
                }
            catch (Exception h)
                {
                Error.handler(h.ToString());
                result = EMPTY;
                }
            }
        return result;
    }
    /// <summary>
    /// Looks for the table beside the running assembly by keeping Location up to and including its
    /// last backslash. With no backslash, LastIndexOf gives -1, the increment makes it 0, and only
    /// the bare file name is tried.
    /// </summary>
    string locateBinaryAssembly()
    {
        Assembly assembly = Assembly.GetExecutingAssembly();

        int j;
        string result;

        string programPath = assembly.Location;

        j = programPath.LastIndexOf(YEN);
        j++;
        result = programPath.Substring(0, j) + SJIS_EUC_BIN;

        try
            {
            Stream i_stream = File.OpenRead(result);
            i_stream.Close();
            }
        catch (IOException e1)
            {
            Error.handler(e1.ToString());
            result = EMPTY;
            }
        catch (Exception e2)
            {
            Error.handler(e2.ToString());
            result = EMPTY;
            }
        return result;
    }
    public Editing()
    {
    }
    /// <summary>
    /// The signature shared by the five probes: each returns a path that opened, or an empty
    /// string.
    /// </summary>
    delegate string OpenCloseFunction();
}
}
