/*
 * Writes an error message to error.txt in the working directory, replacing its previous contents,
 * and keeps any exception raised by that write. The constructor stores its message in a static
 * field shared by every instance before writing it, and info() reports that message with the kept
 * exception.
 */
using System;
using System.Text;
using System.IO;

namespace SjisEuc
{
    internal class Error
    {
        private static String messages = "";
        private const bool NO_APPENDING = false;

        private static Exception e;

        public static void handler( String messages)
        {
            try
            {
                StreamWriter stream = new StreamWriter("error.txt", NO_APPENDING, Encoding.Default);
                stream.WriteLine(messages); stream.Close();
            }
            catch ( IOException err)
            {
                e = err;
            }
            catch ( Exception x)
            {
                e = x;
            }
            
        }

        public Error(String m)
        {
            messages = m;
            handler(messages);
        }

        public String info()
        {
            String m = messages;
            m += " | ";
            // Only the exception from the most recent failed write is reported; a later successful
            // write does not clear it.
            m += e == null ? "" : e.ToString();

            return m;
        }
    }
}
