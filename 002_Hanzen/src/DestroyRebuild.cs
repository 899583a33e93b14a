/*
 * Runs passes over a separated text file. counting reports lines whose field count differs from
 * the first line's. The selecting variants edit each line for a chosen field number through
 * DividingEditing or DividingRemoving and write the united lines to new_name, and renameBinaryFile
 * copies the temporary binary file onto a final name. Every pass reads file_name in the
 * constructor's encoding and picks a byte-count Dividing constructor when field_count is at most
 * 255 and an int-count one otherwise. Results are 0 on success, -1 for a failed pass and -2 for a
 * failed copy, with exception text sent to Error.handler.
 */
namespace Hanzen
{
using System;
using System.IO;
using System.Text;
internal class DestroyRebuild{
  /// <summary>
  /// LISTED is passed to every unite call. NO_APPENDING makes the StreamWriter outputs overwrite
  /// new_name instead of appending to it.
  /// </summary>
  private const bool   LISTED = true,
                       NO_APPENDING = false;
  /// <summary>
  /// BLOCK_SIZE (3072 bytes) is the copy chunk in renameBinaryFile. TEMPORARY_BINARY is a relative
  /// path, so it resolves against the current directory.
  /// </summary>
  private const int    BLOCK_SIZE = 48 * 64
                     , ERROR_CODE = -1
                     , FILE_ERROR_CODE = -2;
  private const string TEMPORARY_BINARY = "binary.tmp"
  ;
  private bool combining_character,
               remove_separators;
  private byte[] buffer;
  private char separator;
  private System.Text.Encoding encoded;
  private int field_count;
  private SearchTable s;
  private string file_name,
                 new_name,
                 pattern;
  /// <summary>
  /// Stores the pass settings; e is used both to decode the source and to encode the output.
  /// pattern comes from Dividing.supplying_bits for the same field count.
  /// </summary>
  public DestroyRebuild( System.Text.Encoding e
                       , SearchTable searchTable
                       , string f
                       , string n
                       , int c
                       , char p
                       , bool h
                       , bool r){
  
    encoded = e;
    s = searchTable;
    file_name = f;
    new_name = n;
    field_count = c;
    separator = p;
    combining_character = h;
    remove_separators = r;

	Dividing fields = new Dividing();
	pattern = fields.supplying_bits( field_count );
  }
  /// <summary>
  /// Splits the first line to fix the expected field count, then splits each later line with a
  /// fresh Dividing over the same FieldsList. It writes the united form of any line whose count
  /// differs to standard output, and lines that match produce no output. Returns -1 for an empty
  /// file or an exception, and 0 otherwise.
  /// </summary>
  public int counting(){
    int error_occurred = 0;
    try{
      System.IO.StreamReader reader =
        new System.IO.StreamReader( file_name
                                  , encoded
                                  );
      // Counts of 255 or less go to the constructor taking a byte after the separator, and larger
      // counts go to the one taking the int first, so this cast stays in range for counts from 0
      // to 255.
      if( field_count <= 255 ){
        byte c = (byte)field_count;
        int current_count, first_count;
        string line;
        line = reader.ReadLine();
        // An empty file has no first line to compare against, so it is an error. The reader is
        // closed here because the Close after the loop is skipped.
        if( line == null ){ reader.Close(); return ERROR_CODE; }
        FieldsList fields_list = new FieldsList();
        Dividing divide = new Dividing( fields_list
                                      , separator
                                      , c
                                      , remove_separators );
        first_count = divide.mapping_fields_list( line );

        while ((line = reader.ReadLine()) != null) {
          divide = new Dividing( fields_list
                               , separator
                               , c
                               , remove_separators );
          current_count = divide.mapping_fields_list( line );
          if( current_count != first_count ){
            System.Console.WriteLine( divide.unite( line, LISTED ) );
          }
        }
      }else{
        string line;
        line = reader.ReadLine();
        if( line == null ){ reader.Close(); return ERROR_CODE; }
        FieldsList fields_list = new FieldsList();
        Dividing divide = new Dividing( fields_list
                                      , field_count
                                      , separator
                                      , remove_separators );
        int current_count
          , first_count = divide.mapping_fields_list( line );

        while ((line = reader.ReadLine()) != null) {
          divide = new Dividing( fields_list
                               , field_count
                               , separator
                               , remove_separators );
          current_count = divide.mapping_fields_list( line );
          if( current_count != first_count ){
            System.Console.WriteLine( divide.unite( line, LISTED ) );
          }
        }
      }
      reader.Close();
    }catch( System.IO.IOException e ){
      Error.handler( e.ToString() );
      System.Console.Error.Write( "StreamReader() error: " );
      System.Console.Error.WriteLine( file_name );
      error_occurred = ERROR_CODE;
    }catch( System.Exception e ){
      Error.handler( e.ToString() );
      error_occurred = ERROR_CODE;
    }
    return error_occurred;
  }

  /// <summary>
  /// Copies binary.tmp to name in BLOCK_SIZE chunks instead of moving it, then deletes binary.tmp
  /// unless no_removing is set. Returns -2 if any step throws, including when binary.tmp does not
  /// exist.
  /// </summary>
  public int renameBinaryFile( String name, bool no_removing ){
    int error_occurred = 0;
	this.buffer = new byte[BLOCK_SIZE];
	// Rename method is not used.
    try{

      // Delete the target file.
      System.IO.File.Delete( name );

	  int num_read;
	  // The delete above matters because File.OpenWrite does not truncate: copying a shorter file
	  // over a longer one would otherwise leave the old tail bytes.
	  Stream input_stream
	    = System.IO.File.OpenRead( DestroyRebuild.TEMPORARY_BINARY );
	  Stream output_stream
	    = System.IO.File.OpenWrite( name );
	  // Read returns 0 only at end of file, so each pass writes exactly the bytes just read,
	  // including a final partial block.
	  while( ( num_read = input_stream.Read( buffer
	                                       , 0
	                                       , DestroyRebuild.BLOCK_SIZE))
	                                       > 0   ){
	    output_stream.Write( buffer, 0, num_read );
	  }

      // Both streams are closed before the delete, so binary.tmp is no longer held open when it is
      // removed.
      output_stream.Close();
	  input_stream.Close();
      if( !no_removing ){
        System.IO.File.Delete( TEMPORARY_BINARY );
      }
    }catch( System.IO.IOException e ){
      Error.handler( e.ToString() );
      error_occurred = FILE_ERROR_CODE;
    }catch( System.Exception e ){
      Error.handler( e.ToString() );
      error_occurred = FILE_ERROR_CODE;
    }

    return error_occurred;
  }
  /// <summary>
  /// Edits each line of file_name with a DividingEditing for edited_field_number and writes the
  /// united line to new_name through WriteLine, so every output line ends with the writer's
  /// newline. A new FieldsList for each line keeps one line's fields from being read for the next.
  /// </summary>
  public int selecting( int edited_field_number ){
	DividingEditing divide;
    int error_occurred = 0;
	string line;
	SparseKana sparse_kana = new SparseKana();
	// The kana table is prepared once from the SearchTable before any file is opened. If that
	// fails, nothing is read or written and -1 is returned.
	if( !sparse_kana.setting( s ) ){
	  Console.Error.Write(   "selecting(): " );
	  Console.Error.WriteLine( "kana.setting(s)" );
      Error.handler( "selecting(): kana.setting(s)" );
	  return ERROR_CODE;
	}
    try{
      System.IO.StreamReader reader =
        new System.IO.StreamReader( file_name
                                  , encoded
                                  );
      // Opening with NO_APPENDING replaces any existing new_name, in the same encoding as the
      // input.
      System.IO.StreamWriter writer =
        new System.IO.StreamWriter( new_name
	                              , NO_APPENDING
                                  , encoded );
      if( field_count <= 255 ){
        byte c = (byte)field_count;
        while ((line = reader.ReadLine()) != null) {
          FieldsList fields_list = new FieldsList();
          divide = new DividingEditing( fields_list
	                                  , separator
		                              , c
		                              , remove_separators
		                              , sparse_kana
		                              );
	      divide.editing( line, edited_field_number );
	      writer.WriteLine( divide.unite( line, LISTED ));
        }
      }else{
        while ((line = reader.ReadLine()) != null) {
          FieldsList fields_list = new FieldsList();
          divide = new DividingEditing( fields_list
                                      , field_count
		                              , separator
		                              , remove_separators
		                              , sparse_kana
		                              );
	      divide.editing( line, edited_field_number );
	      writer.WriteLine( divide.unite( line, LISTED ) );
        }
      }
      reader.Close();
      writer.Close();
    }catch( System.IO.IOException e ){
      Error.handler( e.ToString() );
      System.Console.Error.Write( "StreamReader() error: " );
      System.Console.Error.WriteLine( file_name );
      error_occurred = ERROR_CODE;
    }catch( System.Exception e ){
      Error.handler( e.ToString() );
      error_occurred = ERROR_CODE;
    }
    return error_occurred;
  }
  /// <summary>
  /// Does the same edit as the single-argument overload, but hands each united line to a
  /// ComboAppend built with insert. The whole result is written in one step after reading finishes,
  /// so it is held in memory, and new_name is not touched unless the read pass completes.
  /// </summary>
  public int selecting( int edited_field_number, char insert ){
	Dividing divide;
	ComboAppend combo_append = new ComboAppend( insert );
	FieldsList fields_list;
    int error_occurred = 0;
	string line;
	SparseKana sparse_kana = new SparseKana();
	if( !sparse_kana.setting( s ) ){
	  Console.Error.Write(   "selecting(): " );
	  Console.Error.WriteLine( "kana.setting(s)" );
      Error.handler( "selecting(): kana.setting(s)" );
	  return ERROR_CODE;
	}
    try{
      // Both when field_count is valid (up to 255),
      // and when field_count is wide.
      byte c = (byte)field_count;
      System.IO.StreamReader reader =
          new System.IO.StreamReader( file_name
                                    , encoded
                                    );

      // Above 255 the cast value c is not used, and the int constructor receives field_count
      // itself.
      if( field_count <= 255 ){
		while ((line = reader.ReadLine()) != null) {
		  fields_list = new FieldsList();
		  divide = new DividingEditing( fields_list
		                               , separator
		                               , c
		                               , remove_separators
		                               , sparse_kana
		                               );
		  divide.editing( line, edited_field_number );
		  combo_append.separatorFollows( divide.unite( line, LISTED ) );
		}
      }else{
		while ((line = reader.ReadLine()) != null) {
		  fields_list = new FieldsList();
		  divide = new DividingEditing( fields_list
		                               , field_count
		                               , separator
		                               , remove_separators
		                               , sparse_kana
		                               );
		  divide.editing( line, edited_field_number );
		  combo_append.separatorFollows( divide.unite( line, LISTED ) );
		}
      }
      reader.Close();
      // Delete the target file.
      System.IO.File.Delete( new_name );
      // As in renameBinaryFile, the delete just before this keeps OpenWrite from leaving old bytes
      // past the new end.
      System.IO.Stream output_stream
        = System.IO.File.OpenWrite( new_name );
      // The accumulated text is encoded with the input's encoding and written as raw bytes, so no
      // newline is added beyond what ComboAppend put in.
      byte[] t = encoded.GetBytes( combo_append.built() );
      output_stream.Write( t, 0, t.Length );       
      output_stream.Close();
    }catch( System.IO.IOException e ){
      Error.handler( e.ToString() );
      System.Console.Error.Write( "StreamReader() error: " );
      System.Console.Error.WriteLine( file_name );
      error_occurred = ERROR_CODE;
    }catch( System.Exception e ){
      Error.handler( e.ToString() );
      error_occurred = ERROR_CODE;
    }
    return error_occurred;
  }

  /// <summary>
  /// Same flow as selecting(int), with DividingRemoving in place of DividingEditing for the
  /// per-line edit.
  /// </summary>
  public int selecting_removing( int edited_field_number ){
	DividingRemoving divide;
    int error_occurred = 0;
	string line;
	SparseKana sparse_kana = new SparseKana();
	if( !sparse_kana.setting( s ) ){
	  Console.Error.Write(   "selecting_removing(): " );
	  Console.Error.WriteLine( "kana.setting(s)" );
      Error.handler( "selecting_removing(): kana.setting(s)" );
	  return ERROR_CODE;
	}
    try{
      System.IO.StreamReader reader =
        new System.IO.StreamReader( file_name
                                  , encoded
                                  );
      System.IO.StreamWriter writer =
        new System.IO.StreamWriter( new_name
	                              , NO_APPENDING
                                  , encoded );
      if( field_count <= 255 ){
        byte c = (byte)field_count;
        while ((line = reader.ReadLine()) != null) {
          FieldsList fields_list = new FieldsList();
          divide = new DividingRemoving( fields_list
	                                  , separator
		                              , c
		                              , remove_separators
		                              , sparse_kana
		                              );
	      divide.editing( line, edited_field_number );
	      writer.WriteLine( divide.unite( line, LISTED ));
        }
      }else{
        while ((line = reader.ReadLine()) != null) {
          FieldsList fields_list = new FieldsList();
          divide = new DividingRemoving( fields_list
                                      , field_count
		                              , separator
		                              , remove_separators
		                              , sparse_kana
		                              );
	      divide.editing( line, edited_field_number );
	      writer.WriteLine( divide.unite( line, LISTED ) );
        }
      }
      reader.Close();
      writer.Close();
    }catch( System.IO.IOException e ){
      Error.handler( e.ToString() );
      System.Console.Error.Write( "StreamReader() error: " );
      System.Console.Error.WriteLine( file_name );
      error_occurred = ERROR_CODE;
    }catch( System.Exception e ){
      Error.handler( e.ToString() );
      error_occurred = ERROR_CODE;
    }
	return error_occurred;
  }

  /// <summary>
  /// Follows selecting(int, char) but gives ComboAppend '\n' as its character, and writes the
  /// result as raw bytes instead of through WriteLine's platform newline.
  /// </summary>
  public int selecting_LF( int edited_field_number ){
	Dividing divide;
	ComboAppend combo_append = new ComboAppend( '\n' );
	FieldsList fields_list;
    int error_occurred = 0;
	string line;
	SparseKana sparse_kana = new SparseKana();
	if( !sparse_kana.setting( s ) ){
	  Console.Error.Write(   "selecting(): " );
	  Console.Error.WriteLine( "kana.setting(s)" );
      Error.handler( "selecting(): kana.setting(s)" );
	  return ERROR_CODE;
	}
    try{
      // Both when field_count is valid (up to 255),
      // and when field_count is wide.
      byte c = (byte)field_count;
      System.IO.StreamReader reader =
          new System.IO.StreamReader( file_name
                                    , encoded
                                    );

      if( field_count <= 255 ){
		while ((line = reader.ReadLine()) != null) {
		  fields_list = new FieldsList();
		  divide = new DividingEditing( fields_list
		                               , separator
		                               , c
		                               , remove_separators
		                               , sparse_kana
		                               );
		  divide.editing( line, edited_field_number );
		  combo_append.separatorFollows( divide.unite( line, LISTED ) );
		}
      }else{
		while ((line = reader.ReadLine()) != null) {
		  fields_list = new FieldsList();
		  divide = new DividingEditing( fields_list
		                               , field_count
		                               , separator
		                               , remove_separators
		                               , sparse_kana
		                               );
		  divide.editing( line, edited_field_number );
		  combo_append.separatorFollows( divide.unite( line, LISTED ) );
		}
      }
      reader.Close();
      // Delete the target file.
      System.IO.File.Delete( new_name );
      System.IO.Stream output_stream
        = System.IO.File.OpenWrite( new_name );
      byte[] t = encoded.GetBytes( combo_append.built() );
      output_stream.Write( t, 0, t.Length );       
      output_stream.Close();
    }catch( System.IO.IOException e ){
      Error.handler( e.ToString() );
      System.Console.Error.Write( "StreamReader() error: " );
      System.Console.Error.WriteLine( file_name );
      error_occurred = ERROR_CODE;
    }catch( System.Exception e ){
      Error.handler( e.ToString() );
      error_occurred = ERROR_CODE;
    }
    return error_occurred;
  }
  /// <summary>
  /// Removing counterpart of selecting_LF: DividingRemoving edits each line, and ComboAppend with
  /// '\n' collects the results before a single write to new_name.
  /// </summary>
  public int selecting_removing_LF( int edited_field_number ){
	Dividing divide;
	ComboAppend combo_append = new ComboAppend( '\n' );
	FieldsList fields_list;
    int error_occurred = 0;
	string line;
	SparseKana sparse_kana = new SparseKana();
	if( !sparse_kana.setting( s ) ){
	  Console.Error.Write(   "selecting_removing(): " );
	  Console.Error.WriteLine( "kana.setting(s)" );
      Error.handler( "selecting_removing(): kana.setting(s)" );
	  return ERROR_CODE;
	}
    try{
      System.IO.StreamReader reader =
        new System.IO.StreamReader( file_name
                                  , encoded
                                  );
      if( field_count <= 255 ){
        byte c = (byte)field_count;
		// This loop ends at the same point as the while test in the other branch, when ReadLine
		// returns null at end of file.
		while (true) {
		  line = reader.ReadLine();
		  if(line == null) break;
		  fields_list = new FieldsList();
		  divide = new DividingRemoving( fields_list
		                               , separator
		                               , c
		                               , remove_separators
		                               , sparse_kana
		                               );
		  divide.editing( line, edited_field_number );
		  combo_append.separatorFollows( divide.unite( line, LISTED ) );
		}
      }else{
        while((line = reader.ReadLine()) != null) {
		  fields_list = new FieldsList();
		  divide = new DividingRemoving( fields_list
		                               , field_count
		                               , separator
		                               , remove_separators
		                               , sparse_kana
		                               );
		  divide.editing( line, edited_field_number );
		  combo_append.separatorFollows( divide.unite( line, LISTED ) );
		}
      }
      // The reader is closed before new_name is deleted, so an exception while reading leaves the
      // old destination in place.
      reader.Close();
      // Delete the target file.
      System.IO.File.Delete( new_name );
      System.IO.Stream output_stream
        = System.IO.File.OpenWrite( new_name );
      byte[] t = encoded.GetBytes( combo_append.built() );
      output_stream.Write( t, 0, t.Length );       
      output_stream.Close();
    }catch( System.IO.IOException e ){
      Error.handler( e.ToString() );
      System.Console.Error.Write( "StreamReader() error: " );
      System.Console.Error.WriteLine( file_name );
      error_occurred = ERROR_CODE;
    }catch( System.Exception e ){
      Error.handler( e.ToString() );
      error_occurred = ERROR_CODE;
    }
    return error_occurred;
  }
}
}
