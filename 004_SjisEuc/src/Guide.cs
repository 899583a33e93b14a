/*
 * Prints the program name and version, a blank line and a list of command forms to standard error.
 * When comments is true each form carries a note, otherwise the forms are bare. Main calls this
 * for -V and -VC and passes the returned ERROR_CODE straight to Environment.Exit, so showing the
 * version always ends the process with exit code 1.
 */
using System;

namespace SjisEuc
{
    class Guide
    {
        private const int ERROR_CODE = 1;

        private const String EMPTY = "";

        /// <summary>
        /// Printed through WriteLine(double), so 1.04 uses the current culture's decimal separator.
        /// </summary>
        public int versionGuide(double versionNumber, Boolean comments)
        {
            Console.Error.Write("SjisEuc C# Version ");
            Console.Error.WriteLine(versionNumber);
            Console.Error.WriteLine(EMPTY);
            // Both branches list the same fifteen forms in the same order, so a new switch has to
            // be added to each. -CRLF, -LF and the clearing forms -t-, -s-, -d- and -w-, which
            // Main accepts, do not appear in either list.
            if (comments)
            {
            Console.Error.WriteLine(
                "sjiseuc SJIS            # Produce sjiseuc.txt ");

            Console.Error.WriteLine(
                "sjiseuc SJIS EUC        # Produce a new file. ");

            Console.Error.WriteLine(
                "sjiseuc < SJIS > EUC    # Every line includes 0Dh. ");

            Console.Error.WriteLine(
                "sjiseuc -a SJIS         # Acquire a table name from sete.txt ");

            Console.Error.WriteLine(
                "sjiseuc -b SJIS         # Produce binary.tmp ");

            Console.Error.WriteLine(
                "sjiseuc -b SJIS SJIS    # Produce and rename binary.tmp ");

            Console.Error.WriteLine(
                "sjiseuc -b -y SJIS      # Do not remove binary.tmp ");

            Console.Error.WriteLine(
                "sjiseuc -d SJIS         # Do not search a table. ");

            Console.Error.WriteLine(
                "sjiseuc -L SJIS         # 0Dh is removed from every line. ");

            Console.Error.WriteLine(
                "sjiseuc -L- SJIS        # Every line includes 0Dh. ");

            Console.Error.WriteLine(
                "sjiseuc -s SJIS         # Skip control characters except 0Ah. ");

            Console.Error.WriteLine(
                "sjiseuc -t SJIS EUC     # SJIS has the same time as EUC. ");

            Console.Error.WriteLine(
                "sjiseuc -w SJIS         # -w shows which table sjiseuc uses.");

            Console.Error.WriteLine(
                "sjiseuc -V              # version ");

            Console.Error.WriteLine(
                "sjiseuc -VC             # version with comments ");
            }
            else
                {
                Console.Error.WriteLine(
                "sjiseuc SJIS            ");

                Console.Error.WriteLine(
                "sjiseuc SJIS EUC        ");

                Console.Error.WriteLine(
                "sjiseuc < SJIS > EUC    ");

                Console.Error.WriteLine(
                "sjiseuc -a SJIS         ");

                Console.Error.WriteLine(
                "sjiseuc -b SJIS         ");

                Console.Error.WriteLine(
                "sjiseuc -b SJIS SJIS    ");

                Console.Error.WriteLine(
                "sjiseuc -b -y SJIS      ");

                Console.Error.WriteLine(
                "sjiseuc -d SJIS         ");

                Console.Error.WriteLine(
                "sjiseuc -L SJIS         ");

                Console.Error.WriteLine(
                "sjiseuc -L- SJIS        ");

                Console.Error.WriteLine(
                "sjiseuc -s SJIS         ");

                Console.Error.WriteLine(
                "sjiseuc -t SJIS EUC     ");

                Console.Error.WriteLine(
                "sjiseuc -w SJIS         ");

                Console.Error.WriteLine(
                "sjiseuc -V              ");

                Console.Error.WriteLine(
                "sjiseuc -VC             ");
                }

            /*  Exit code = return value of a process.
                In a batch file: IF ERRORLEVEL 1 GOTO ERROR_PROCESS  */
            return ERROR_CODE;
        }
    }
}
