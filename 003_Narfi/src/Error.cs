/*
 * Saves an error text by overwriting error.txt in the default encoding. It keeps the latest
 * constructor message, and any exception raised while writing, in static fields that info joins
 * with a separator.
 */
using System;
using System.IO;
using System.Text;
namespace Narfi {
    class Error {
        const bool NO_APPENDING = false;
        static Exception e;

        public static void handler ( string messages ) {
            try {
                // Append is false, so each call empties the file and only the latest text remains.
                var log = new StreamWriter ( "error.txt", NO_APPENDING,
                Encoding.Default );

                log.WriteLine ( messages );
                log.Close ( );
            }

            catch ( IOException i ) {
                e = i;
            }

            catch ( Exception c) {
                e = c;
            }
        }

        static string messages = "";

        public Error ( string m ) {
            messages = m;
            handler ( messages );
        }

        public string info () {
            var information = messages;
            information += " | ";
            // e stays null until a write fails, and then nothing follows the separator.
            information += e == null ? "" : e.ToString();

            return information;
        }
    }
}
