/*
 * Does the same per-line work as SelectFields, but reads standard input until it ends and writes
 * each result to standard output.
 */
using System;
using System.IO;

namespace Narfi
{
    class Standard_input
    {
        const Boolean NO_APPENDING = false;
        const int ERROR_CODE = 1;
        private Boolean removeSeparators;
        private char separator;
        private int fieldCount;
        private String bits;

        /// <summary>
        /// Returns 0 once input runs out, or 1 if an IOException reaches the catch, whose text goes
        /// to Error.handler.
        /// </summary>
        public int standard_input_output()
        {
            Dividing dividing;
            int returning = 0;
            try
            {
                String line;
                while ((line = Console.ReadLine()) != null)
                {
                    dividing = new Dividing(line, bits, fieldCount, separator, removeSeparators);
                    Console.WriteLine(dividing.unite());
                }
            }
            catch (IOException e)
            {
                Error.handler(e.ToString());
                returning = ERROR_CODE;
            }
            return returning;
        }

        /// <summary>
        /// These settings are stored once and reused for every input line.
        /// </summary>
        public Standard_input(String theBits, int count, char sepa, Boolean strip)
        {
            bits = theBits;
            fieldCount = count;
            removeSeparators = strip;
            separator = sepa;
        }
    }
}
