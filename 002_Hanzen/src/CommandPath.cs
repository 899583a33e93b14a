/*
 * Looks for a file by trying each entry that Dividing builds from the Path environment variable,
 * split on ';' and combined with the caller's extra name, and returns the first entry that opens
 * for reading, or an empty string.
 */
namespace Hanzen
{
using System;
using System.IO;
class CommandPath{
  private const int FIELD_COUNT = 48 * 64;
  private const string EMPTY = "";
  private Exception e;
  private String line;
  private bool openClose( string fileName ){
    bool not_error_occurred = true;
    try{
      Stream input_stream = System.IO.File.OpenRead(fileName);
	        input_stream.Close();
    }catch( System.IO.IOException ioe ){
        not_error_occurred = false;
        this.e = ioe;
    }catch(System.Exception e){
        not_error_occurred = false;
        this.e = e;
    }
    return not_error_occurred;
  }
  public CommandPath(){
	this.line
  		= System.Environment.GetEnvironmentVariable("Path");
  }
  /// <summary>
  /// e is assigned only when openClose fails, so this holds a message only after pathName has tried
  /// an entry that did not open.
  /// </summary>
  public String info(){
    return this.e.ToString();
  }
  public String pathName( String extra ){
    FieldsList f = new FieldsList();
    Dividing divide = new Dividing( f, ';' );
    int count
      = divide.complementing_fields_list( this.line, extra, '\\' );
    String s = CommandPath.EMPTY;
    for( int j = 0; j < count; j++ ){
      s = f.fieldsList(j);
      if( openClose(s) ){
        return s;
      }
    }
    return CommandPath.EMPTY;
  }
}
}
