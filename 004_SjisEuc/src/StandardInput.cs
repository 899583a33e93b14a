/*
 * Reads all of standard input as bytes, converts them with Regulate.converting through the table
 * that Regulate.loading finds with the SearchTable, and writes the result to standard output in
 * one write. The two public methods differ only in whether control bytes are dropped.
 */
using System;
using System.IO;

namespace SjisEuc
{
    /// <summary>
    /// Converts standard input to standard output as bytes, every line ending in 0Dh 0Ah; the
    /// methods return 0, or -1 after an error.
    /// </summary>
    class StandardInput
    {
        private const int ERROR_CODE = -1;

        private SearchTable s;

        public StandardInput(SearchTable searchTable)
        {
            s = searchTable;
        }

        private int producing(bool skipping, String caller)
        {
            int result = 0;
            // The table loads before standard input is read, so a failed search returns -1 with
            // the input untouched and nothing written.
            SparseEUC euc = Regulate.loading(s, caller);
            if (euc == null)
            {
                return ERROR_CODE;
            }
            try
            {
                MemoryStream text = new MemoryStream();
                Console.OpenStandardInput().CopyTo(text);
                // true makes every 0Ah come out as 0Dh 0Ah, and converting drops each 0Dh it
                // reads, so input lines ending in CR LF and in LF both end in CR LF.
                byte[] converted = Regulate.converting(euc, text.ToArray(), true, skipping);
                Stream output_stream = Console.OpenStandardOutput();
                output_stream.Write(converted, 0, converted.Length);
                output_stream.Flush();
            }
            catch (IOException e)
            {
                Error.handler(e.ToString());
                result = ERROR_CODE;
            }
            catch (Exception e)
            {
                Error.handler(e.ToString());
                result = ERROR_CODE;
            }
            return result;
        }

        public int standard_input_output()
        {
            return producing(false, "standard_input_output");
        }

        public int standard_input_output_skipping()
        {
            return producing(true, "standard_input_output_skipping");
        }
    }
}
