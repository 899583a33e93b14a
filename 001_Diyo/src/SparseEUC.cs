/*
 * Loads the table into a flat byte array indexed by character code, so the value bytes for any
 * code can be read back by working. setting finds the table with the same five probes as Editing
 * and stores each record's value bytes at offset code × 3 + place. working reads them back with
 * the same formula. setting must run before working, since a fresh array holds only zeros.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace Diyo
{
internal class SparseEUC
{
    /// <summary>
    /// Returned by working when an offset falls outside the array.
    /// </summary>
    const byte ERROR_CODE = 0xff;

    const int  DOUBLE_KANJI   =    4;
    const int  EUC_KANJI_SIZE =   2;
    const int  EUC_KANJI_SIZE_1 = 3;
    const int  FIRST_KANJI   =159; // first part of 2-byte letters
    const int  FINAL_LINE    =  7;
    const int  RECORD_COUNT  = 7882;
    const int  SEARCH_COUNT  =  5;
    const int  SEARCH_COUNT_1 = 4;
    const int  SJIS_KANJI_SIZE = 2;
    const int  YEN_SIZE      =  1;

    const string C_SJIS_EUC_BIN = @"C:\sjisEUCjpCS\MS932~EUC-JP.bin";  // Windows version
    const string EMPTY     =       "";

    const string SETTING_TEXT   = @"setting.txt";
    const string SJIS_EUC_BIN   = @"MS932~EUC-JP.bin";
    const string YEN       =       @"\";

    /// <summary>
    /// Three slots per code. Only places 0 and 1 are ever written, so place 2 stays zero.
    /// </summary>
    byte[] sparse;
    int    size;

    /// <summary>
    /// Big-endian join of two bytes, computed the same way as in Editing.
    /// </summary>
    int inverted(byte[] c)
    {
        int q = c[0];
        q <<= 8;
        q += c[1];
        return q;
    }
    /// <summary>
    /// Stores one byte at index × 3 + place; for index 0x889F (34975) and place 1 the offset is
    /// 104926. An offset beyond the array is logged and the byte dropped, and setting still returns
    /// true.
    /// </summary>
    void populated(int index, int place, byte c)
    {
        try
            {
            int off_set = index * EUC_KANJI_SIZE_1 + place;
            sparse[off_set] = c;
            }
        catch (IndexOutOfRangeException p)
            {
            Error.handler(p.ToString());
            }
        catch (Exception q)
            {
            Error.handler(q.ToString());
            }
    }
    /// <summary>
    /// Finds the table with the same five-step search as Editing and fills the sparse array from
    /// it. Returns false when the search fails or the table is shorter than RECORD_COUNT records.
    /// </summary>
    public bool setting(SearchTable s)
    {
        // Holds one record: two key bytes followed by two value bytes.
        byte[] buffer     = new byte[EUC_KANJI_SIZE * SJIS_KANJI_SIZE];
        int    start_number = 0;
        int    key;

        OpenCloseFunction[] openClose = new OpenCloseFunction[SEARCH_COUNT];

        string table = "";

        openClose[0] = binary_file_in_installed_directory; 
        openClose[1] = binary_file_in_current_directory;
        openClose[2] = binary_file_in_path_directory;
        openClose[3] = locateBinaryAssembly;
        openClose[4] = binary_file_in_selected_directory;

        if (s.priority())
            start_number = SEARCH_COUNT_1;

        int n;
        // A hit with whichTable set prints the path and clears the flag on the shared SearchTable,
        // so Editing's later search with it prints nothing.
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

        Stream input_stream = File.OpenRead(table);
        
        // Records 1 to 158 have a single-byte key. A key of 0x41 stores only byte 2, at offset
        // 195, and place 1 for that code stays zero. Later records have a two-byte key and fill
        // both places.
        for (int j = 1; j <= RECORD_COUNT; j++)
            {
            if (input_stream.Read(buffer, 0, EUC_KANJI_SIZE * SJIS_KANJI_SIZE) < EUC_KANJI_SIZE * SJIS_KANJI_SIZE)
                {
                input_stream.Close();
                return false;
                }
            if (j < FIRST_KANJI) // 0x9f
                {
                key = buffer[0];
                populated(key, 0, buffer[2]);
                }
            else
                {
                populated(inverted(buffer), 0, buffer[2]);
                populated(inverted(buffer), 1, buffer[3]);
                }
            }
        input_stream.Close();

        return true;
    }
    /// <summary>
    /// Sets every byte back to zero, the state a new instance starts in.
    /// </summary>
    public void clear()
        {
        int length = sparse.Length;
        for (int i = 0; i < length; ++i)
            {
            sparse[i] = 0;
            }
        return;
        }
    /// <summary>
    /// The array size is fixed here, so codes whose offset reaches past it can be neither stored
    /// nor read.
    /// </summary>
    public SparseEUC()
    {
    size   = 193764;
    sparse = new byte[size];
    }
    /// <summary>
    /// Reads the byte at index × 3 + place; for index 0x41 and place 0 that is offset 195. When the
    /// offset is out of range, it is logged and printed in hex, and 0xFF is returned instead of
    /// throwing, so Editing then writes 0xFF into the edited record.
    /// </summary>
    public byte working(int index, int place)
    {
        int   off_set = index * EUC_KANJI_SIZE_1 + place;
        byte  result  = 0x00;
        try
            {
            result    = sparse[off_set];
            }
        catch (IndexOutOfRangeException e1)
            {
            Error.handler(e1.ToString());
            System.Console.Write("sparse[] error: ");
            System.Console.WriteLine(off_set.ToString("X4"));
            result    = ERROR_CODE;
            }
        catch (Exception e2)
            {
            Error.handler(e2.ToString());
            result    = ERROR_CODE;
            }
        return result;
    }
    /// <summary>
    /// These probes mirror those in Editing: each returns a path only if the file opened for
    /// reading, and otherwise logs the error and returns an empty string.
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
    string binary_file_in_path_directory()
    {
        CommandPath d = new CommandPath();
        string result = d.pathName(SJIS_EUC_BIN);
        return result;
    }
    string binary_file_in_selected_directory()
    {
        string result = "";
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
                result = "";
                }
            catch (Exception h)
                {
                Error.handler(h.ToString());
                result = "";
                }
            }
        return result;
    }
    /// <summary>
    /// Without a backslash in Location the index becomes 0, and only the bare file name is tried.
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
            result = "";
            }
        catch (Exception e2)
            {
            Error.handler(e2.ToString());
            result = "";
            }
        return result;
    }
        /// <summary>
        /// Each probe takes no arguments and returns a path or an empty string.
        /// </summary>
        delegate string OpenCloseFunction();
}
}
