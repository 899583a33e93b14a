/*
 * Prints the version line and then either a table of example command lines with notes or a
 * one-line pointer to --help.
 */
namespace Hanzen
{
using System;
using System.Text;
class Guide{
  /// <summary>
  /// versionGuide returns this value, 1, whether or not the help table was printed.
  /// </summary>
  private const int  ERROR_CODE = 1;
  /// <summary>
  /// The text is built with explicit CR LF pairs, so those line endings appear on every platform,
  /// and the final WriteLine adds one platform newline after them.
  /// </summary>
  private const string EMPTY = ""
                     , DOUBLE_SPACED = "\r\n\r\n"
                     , NEW_LINE = "\r\n";
  /// <summary>
  /// versionNumber goes through StringBuilder.Append(double), which formats by the current culture,
  /// so the decimal separator can differ between systems.
  /// </summary>
  public int versionGuide( double versionNumber
                         , bool comments
                         , bool loud
                         ){
    String characters;
    System.Text.StringBuilder sb = new System.Text.StringBuilder();
    sb.Append( "Hanzen C# Version " );
    sb.Append( versionNumber );
    sb.Append( DOUBLE_SPACED );
    // Each example is padded so that its # note lines up with the others in the output. The
    // doubled backslashes are C# escapes and print as single ones, as in -s\l.
    if( comments ){
      sb.Append( "hanzen csv                  # Read csv to produce hanzen.txt " );
      sb.Append( NEW_LINE );
      sb.Append( "hanzen csv zenkaku          # Read csv to produce a zenkaku file. " );
      sb.Append( NEW_LINE );
      sb.Append( "hanzen < csv > zenkaku      # Read csv to produce a zenkaku file. " );
      sb.Append( NEW_LINE );
      sb.Append( "hanzen -f3 -e2 csv          # Every line includes 3 fields. Edit Field-2 only. " );
      sb.Append( NEW_LINE );
      sb.Append( "hanzen -f3 -e2 -8 csv       # UTF-8 " );
      sb.Append( NEW_LINE );
      sb.Append( "hanzen -f3 -e2 -a csv       # Acquire a table name from hanzense.txt " );
      sb.Append( NEW_LINE );
      sb.Append( "hanzen -f3 -e2 -b\\x0A csv   # Read csv to produce binary.tmp " );
      sb.Append( NEW_LINE );
      sb.Append( "hanzen -f3 -e2 -c- csv      # Skip combining characters. " );
      sb.Append( NEW_LINE );
      sb.Append( "hanzen -f3 -e2 -d csv       # Do not search a table. " );
      sb.Append( NEW_LINE );
      sb.Append( "hanzen -f3 -e2 -L csv       # 0Dh is removed from every line. " );
      sb.Append( NEW_LINE );
      sb.Append( "hanzen -f3 -e2 -m csv       # Read csv to produce binary.tmp " );
      sb.Append( NEW_LINE );
      sb.Append( "hanzen -f3 -e2 -q csv       # Commas disappear if placed in quotes. " );
      sb.Append( NEW_LINE );
      sb.Append( "hanzen -f3 -e2 -s, csv      # CSV " );
      sb.Append( NEW_LINE );
      sb.Append( "hanzen -f3 -e2 -s\\l -x- csv # Do not check if the file name includes .csv " );
      sb.Append( NEW_LINE );
      sb.Append( "hanzen -f3 -e2 -s\\l csv     # Wiki table " );
      sb.Append( NEW_LINE );
      sb.Append( "hanzen -f3 -e2 -s\\x7C csv   # Wiki table " );
      sb.Append( NEW_LINE );
      sb.Append( "hanzen -f3 -e2 -u csv       # EUC-JP " );
      sb.Append( NEW_LINE );
      sb.Append( "hanzen -f3 -e2 -w csv       # -w shows which table hanzen uses. " );
      sb.Append( NEW_LINE );
      sb.Append( "hanzen -f3 -e2 -y csv       # Do not remove binary.tmp " );
      sb.Append( NEW_LINE );
      sb.Append( "hanzen -f3 -r2 csv          # Skip combining characters. " );
      sb.Append( NEW_LINE );
      sb.Append( "hanzen -f255 -t wide        # Check if all lines share the field count. " );
      sb.Append( NEW_LINE );
      sb.Append( "hanzen -V                   # version " );
      sb.Append( NEW_LINE );
      sb.Append( "hanzen --help               # Display comments. " );
      sb.Append( NEW_LINE );
      sb.Append( "hanzen -U --help > file     # Redirect to produce a file." );
      sb.Append( NEW_LINE );
    }else{
      sb.Append("hanzen --help");
      sb.Append(NEW_LINE);
    }
    characters = sb.ToString();
    // loud sends the text to standard error instead of standard output, so redirecting standard
    // output does not capture it.
    if( loud ){
      Console.Error.WriteLine( characters );
    }else{
      Console.WriteLine( characters );
    }
    return Guide.ERROR_CODE;
  }
}
}
