using System;
using System.IO;

namespace SjisEuc
{
    /// <summary>
    /// Converts a Shift-JIS file to EUC-JP through the table; every public method returns 0 on
    /// success and a negative code on failure.
    /// </summary>
    class Regulate
    {
        private const byte CR = 0x0D;
        private const byte LF = 0x0A;
        private const byte SS2 = 0x8E;
        private const byte UNKNOWN = (byte)'?';
        private const int BLOCK_SIZE = 1024;
        private const int ERROR_CODE = -1;
        private const int FILE_ERROR_CODE = -2;
        private const String TEMPORARY_BINARY = "binary.tmp";

        private SearchTable s;
        private String text_name;

        public Regulate(SearchTable searchTable, String t)
        {
            s = searchTable;
            text_name = t;
        }

        /// <summary>
        /// A lead byte and the byte after it become the two EUC bytes of their key, or '?' when the
        /// table lacks the key. An ASCII or half-width kana byte becomes its EUC byte, followed by
        /// itself after 8Eh. Any other byte is copied, except that 0Dh is dropped, 0Ah becomes
        /// 0Dh 0Ah with carriage_return, and control bytes other than 0Ah are dropped with skipping.
        /// </summary>
        internal static byte[] converting(SparseEUC euc, byte[] text, bool carriage_return, bool skipping)
        {
            MemoryStream converted = new MemoryStream(text.Length * 2);
            int length = text.Length;

            for (int i = 0; i < length; i++)
            {
                int c = text[i];
                if (((c >= 0x81 && c <= 0x9F) || (c >= 0xE0 && c <= 0xFC)) && i + 1 < length)
                {
                    int key = c * 256 + text[++i];
                    byte e1 = euc.working(key, 0);
                    byte e2 = euc.working(key, 1);
                    if (e1 == 0 && e2 == 0)
                    {
                        converted.WriteByte(UNKNOWN);
                    }
                    else
                    {
                        converted.WriteByte(e1);
                        converted.WriteByte(e2);
                    }
                }
                else if ((c >= 0x20 && c <= 0x7E) || (c >= 0xA1 && c <= 0xDF))
                {
                    byte b = euc.working(c, 0);
                    converted.WriteByte(b);
                    if (b == SS2)
                    {
                        converted.WriteByte((byte)c);
                    }
                }
                else if (c == CR)
                {
                    continue;
                }
                else if (c == LF)
                {
                    if (carriage_return)
                    {
                        converted.WriteByte(CR);
                    }
                    converted.WriteByte(LF);
                }
                else if (!skipping || (c > 0x1F && c != 0x7F))
                {
                    converted.WriteByte((byte)c);
                }
            }
            return converted.ToArray();
        }

        /// <summary>
        /// Loads the table, or reports the failure for caller and gives null.
        /// </summary>
        internal static SparseEUC loading(SearchTable s, String caller)
        {
            SparseEUC euc = new SparseEUC();
            if (euc.setting(s))
            {
                return euc;
            }
            Console.Error.Write(caller + "(): ");
            Console.Error.WriteLine("euc.setting(s)");
            Error.handler(caller + "(): euc.setting(s)");
            return null;
        }

        private int producing(String output, bool carriage_return, bool skipping, String caller)
        {
            int result = 0;
            // The table must load before any file is opened; on failure nothing is read or written.
            SparseEUC euc = loading(s, caller);
            if (euc == null)
            {
                return ERROR_CODE;
            }
            try
            {
                byte[] converted = converting(euc, File.ReadAllBytes(text_name), carriage_return, skipping);
                File.Delete(output);
                Stream output_stream = File.OpenWrite(output);
                output_stream.Write(converted, 0, converted.Length);
                output_stream.Close();
            }
            catch (IOException e)
            {
                Error.handler(e.ToString());
                Console.Error.Write("StreamReader() error: ");
                Console.Error.WriteLine(text_name);
                result = ERROR_CODE;
            }
            catch (Exception e)
            {
                Error.handler(e.ToString());
                result = ERROR_CODE;
            }
            return result;
        }

        public int readingToProduceEUC(String output)
        {
            return producing(output, false, false, "readingToProduceEUC");
        }

        public int readingToProduceEUC_CRLF(String output)
        {
            return producing(output, true, false, "readingToProduceEUC_CRLF");
        }

        public int skippingControlCharactersToProduceEUC(String output)
        {
            return producing(output, false, true, "skippingControlCharactersToProduceEUC");
        }

        public int skippingControlCharactersToProduceEUC_CRLF(String output)
        {
            return producing(output, true, true, "skippingControlCharactersToProduceEUC_CRLF");
        }

        /// <summary>
        /// Copies name byte for byte into the temporary binary file, after what it holds when
        /// appending, in place of it otherwise.
        /// </summary>
        public int produceBinaryFile(String name, bool appending)
        {
            int result = 0;
            try
            {
                if (!appending)
                {
                    File.Delete(TEMPORARY_BINARY);
                }
                byte[] copied = File.ReadAllBytes(name);
                Stream output_stream = new FileStream(TEMPORARY_BINARY, FileMode.Append);
                output_stream.Write(copied, 0, copied.Length);
                output_stream.Close();
            }
            catch (IOException e)
            {
                Error.handler(e.ToString());
                result = FILE_ERROR_CODE;
            }
            catch (Exception e)
            {
                Error.handler(e.ToString());
                result = FILE_ERROR_CODE;
            }
            return result;
        }

        /// <summary>
        /// Copies the temporary binary file over name in BLOCK_SIZE chunks. name is deleted first,
        /// so a shorter result leaves no stale tail; the temporary file is kept with no_removing.
        /// </summary>
        public int renameBinaryFile(String name, bool no_removing)
        {
            int result = 0;
            int count;
            byte[] buffer = new byte[BLOCK_SIZE];
            try
            {
                File.Delete(name);

                Stream input_stream = File.OpenRead(TEMPORARY_BINARY);
                Stream output_stream = File.OpenWrite(name);
                while ((count = input_stream.Read(buffer, 0, BLOCK_SIZE)) > 0)
                {
                    output_stream.Write(buffer, 0, count);
                }
                output_stream.Close();
                input_stream.Close();

                if (!no_removing)
                {
                    File.Delete(TEMPORARY_BINARY);
                }
            }
            catch (IOException e)
            {
                Error.handler(e.ToString());
                result = FILE_ERROR_CODE;
            }
            catch (Exception e)
            {
                Error.handler(e.ToString());
                result = FILE_ERROR_CODE;
            }
            return result;
        }
    }
}
