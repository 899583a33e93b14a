/*
 * Stores up to 3072 field strings in a fixed array by index. An out-of-range index is reported to
 * Error.handler, after which a read returns the empty string and a write is dropped.
 */
namespace Hanzen
{
using System;
class FieldsList{
  private const int FIELD_COUNT = 48 * 64;
  private const string EMPTY = "";
  private String[] fields_list;
  public FieldsList(){
    this.fields_list = new String[FieldsList.FIELD_COUNT];
  }
  /// <summary>
  /// A slot never written returns null, not EMPTY, because a new array holds nulls.
  /// </summary>
  public String fieldsList( int i ){
    String characters = FieldsList.EMPTY;
    try{
      characters = this.fields_list[i];
    }catch( System.IndexOutOfRangeException ioe ){
      Error.handler( ioe.ToString() );
    }
    return characters;
  }
  public void fieldsList( string s, int i ){
    try{
      this.fields_list[i] = s;
    }catch( System.IndexOutOfRangeException ioe ){
      Error.handler( ioe.ToString() );
    }
  }
}
}
