/*
 * Writes the program version and a usage summary to standard error, and adds a note to each
 * example line when asked.
 */
using System;

namespace Diyo {
class Guide {

  private const int ERROR_CODE = 1;
  private const string EMPTY = "";

  /// <summary>
  /// Prints "Diyo C# Version", the number, a blank line and then ten usage lines. comments picks
  /// the annotated set. The return value is ERROR_CODE (1) whichever set is printed, so a caller
  /// can pass it on as a failing exit status.
  /// </summary>
  public int versionGuide(double versionNumber, bool comments) {

    Console.Error.Write("Diyo C# Version ");
    Console.Error.WriteLine(versionNumber);

    Console.Error.WriteLine(EMPTY);

    // Both branches list the same ten commands in the same order, so a new option has to be added
    // to each to keep them matching.
    if ( comments ) {
      Console.Error.WriteLine("diyo -f bars.txt     # Edit according to bars.txt ");
      Console.Error.WriteLine("diyo -kﾅ -aN         # ﾅ is subsituted with N. ");
      Console.Error.WriteLine("diyo -kﾅ -aN file    # ﾅ is subsituted with N to produce a binary file. ");
      Console.Error.WriteLine("diyo -s① -e１       # ① is subsituted with １ and represented in EUC-JP. ");
      Console.Error.WriteLine("diyo -s① -e１ file  # ① is subsituted with １ to produce a binary file. ");
      Console.Error.WriteLine("diyo -s① -e１ -d    # Do not search a table. ");
      Console.Error.WriteLine("diyo -s① -e１ -q    # Acquire a table name from setting.txt ");
      Console.Error.WriteLine("diyo -s① -e１ -w    # -w shows which table Diyo uses. ");
      Console.Error.WriteLine("diyo -V              # version ");
      Console.Error.WriteLine("diyo -VC             # version with comments ");
    } else {
      Console.Error.WriteLine("diyo -f bars.txt     ");
      Console.Error.WriteLine("diyo -kﾅ -aN         ");
      Console.Error.WriteLine("diyo -kﾅ -aN file    ");
      Console.Error.WriteLine("diyo -s① -e１       ");
      Console.Error.WriteLine("diyo -s① -e１ file  ");
      Console.Error.WriteLine("diyo -s① -e１ -d    ");
      Console.Error.WriteLine("diyo -s① -e１ -q    ");
      Console.Error.WriteLine("diyo -s① -e１ -w    ");
      Console.Error.WriteLine("diyo -V              ");
      Console.Error.WriteLine("diyo -VC             ");
    };

    return ERROR_CODE;
  }

} /* class Guide */
} /* namespace Diyo */
