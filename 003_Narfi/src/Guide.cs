/*
 * Prints the version number and then a list of example command lines to standard error, either
 * with a note after each one or bare, and returns a fixed status code. versionGuide is the only
 * method and keeps no state; both branches list the same commands in the same order.
 */
using System;

namespace Narfi {

  //
  // Guide.cs
  //

  class Guide { 
    /// <summary>
    /// versionGuide returns this whichever listing it prints, so the caller always gets 1.
    /// </summary>
    const int ERROR_CODE = 1;
    /// <summary>
    /// Written as a line of its own, it leaves a blank line between the version and the examples.
    /// </summary>
    const string EMPTY = "";

    //
    // Return the version number.
    //

    public int versionGuide(double versionNumber, bool comments) {
      // Every line goes to standard error, so standard output, which one example redirects into a
      // narrow file, receives nothing.
      Console.Error.Write("Narfi Version ");
      // WriteLine(double) uses the number's default formatting for the current culture, so a whole
      // value such as 2.0 appears as 2.
      Console.Error.WriteLine(versionNumber);
      Console.Error.WriteLine(EMPTY);

      // When comments is true, each command is followed by a note after #. Otherwise the same
      // commands are printed without notes, padded with trailing spaces.
      if (comments) {
        Console.Error.WriteLine(
          "narfi -c4 wide             # Produce narfi.txt that has 4 fields. ");
        Console.Error.WriteLine(
          "narfi -c4 wide narrow      # Produce a narrow file that has 4 fields. ");
        Console.Error.WriteLine(
          "narfi -c4 -L wide narrow   # 0Dh is removed from every line. ");
        Console.Error.WriteLine(
          "narfi -c4 < wide > narrow  # Produce a narrow file that has 4 fields. ");
        Console.Error.WriteLine(
          "narfi -c4 -8 wide          # UTF-8 ");
        Console.Error.WriteLine(
          "narfi -c4 -b1011 wide      # narfi.txt has Field-1, Field-3 and Field-4. ");
        Console.Error.WriteLine(
          "narfi -c4 -d2 wide         # Remove combining characters. ");
        Console.Error.WriteLine(
          "narfi -c4 -d2 -p wide      # H and I are omitted from ASCII characters. ");
        Console.Error.WriteLine(
          "narfi -c4 -e2 wide         # Extract a decimal from Field-2. ");
        Console.Error.WriteLine(
          "narfi -c4 -i2-3 wide       # narfi.txt has Field-2 and Field-3. ");
        Console.Error.WriteLine(
          "narfi -c4 -k2 -a_ wide     # In Field-2, narfi replaces katakana with ascii.");
        Console.Error.WriteLine(
          "narfi -c4 -n2 wide         # Extract an integer from Field-2. ");
        Console.Error.WriteLine(
          "narfi -c4 -o2 wide         # Remove control characters from Field-2. ");
        Console.Error.WriteLine(
          "narfi -c4 -q wide          # Commas disappear if placed in quotes. ");
        Console.Error.WriteLine(
          "narfi -c4 -r wide          # Arrange fields in reverse order. ");
        Console.Error.WriteLine(
          "narfi -c4 -s, wide         # CSV ");
        // The doubled backslash in the literal prints as one, so the user sees -s\l. Below, \\x7C
        // is likewise shown as the four characters \x7C.
        Console.Error.WriteLine(
          "narfi -c4 -s\\l wide        # Wiki table ");
        Console.Error.WriteLine(
          "narfi -c4 -s\\l -x- csv     # Do not check if the file name includes .csv ");
        Console.Error.WriteLine(
          "narfi -c4 -s\\x7C wide      # Wiki table ");
        Console.Error.WriteLine(
          "narfi -c4 -u wide          # EUC-JP ");
        Console.Error.WriteLine(
          "narfi -c255 -f wide        # Check if all lines share the field count. ");
        Console.Error.WriteLine(
          "narfi -V                   # version ");
        Console.Error.WriteLine(
          "narfi -VC                  # version with comments ");
      }
      else {
        Console.Error.WriteLine("narfi -c4 wide             ");
        Console.Error.WriteLine("narfi -c4 wide narrow      ");
        Console.Error.WriteLine("narfi -c4 -L wide narrow   ");
        Console.Error.WriteLine("narfi -c4 < wide > narrow  ");
        Console.Error.WriteLine("narfi -c4 -8 wide          ");
        Console.Error.WriteLine("narfi -c4 -b1011 wide      ");
        Console.Error.WriteLine("narfi -c4 -d2 wide         ");
        Console.Error.WriteLine("narfi -c4 -d2 -p wide      ");
        Console.Error.WriteLine("narfi -c4 -e2 wide         ");
        Console.Error.WriteLine("narfi -c4 -i2-3 wide       ");
        Console.Error.WriteLine("narfi -c4 -k2 -a_ wide     ");
        Console.Error.WriteLine("narfi -c4 -n2 wide         ");
        Console.Error.WriteLine("narfi -c4 -o2 wide         ");
        Console.Error.WriteLine("narfi -c4 -q wide          ");
        Console.Error.WriteLine("narfi -c4 -r wide          ");
        Console.Error.WriteLine("narfi -c4 -s, wide         ");
        Console.Error.WriteLine("narfi -c4 -s\\l wide        ");
        Console.Error.WriteLine("narfi -c4 -s\\l -x- csv     ");
        Console.Error.WriteLine("narfi -c4 -s\\x7C wide      ");
        Console.Error.WriteLine("narfi -c4 -u wide          ");
        Console.Error.WriteLine("narfi -c255 -f wide        ");
        Console.Error.WriteLine("narfi -V                   ");
        Console.Error.WriteLine("narfi -VC                  ");
      }

      // Both branches reach this line, so the result is always 1, whatever was printed.
      return ERROR_CODE;
    }
  }
}
