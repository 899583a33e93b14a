/*
 * Rewrites a delimited text file one line at a time. Each public method reads file_name in the
 * given encoding and builds a fresh object of the Dividing family for each line. It writes the
 * text that unite or reverse_unite returns, either straight to new_name through a StreamWriter or,
 * in the _LF methods, into one LF-joined buffer that is written at the end. All settings are fixed
 * by the constructor and every method rereads the input, so the methods can be called in any
 * order. Each method returns 0 on success and -1 after a caught exception, which it passes to
 * Error.handler.
 */
using System;
using System.IO;
using System.Text;

namespace Narfi
{
	class DestroyRebuild
	{
		/// <summary>
		/// A pattern that contains this character anywhere makes full_house false, and then
		/// selecting and selecting_LF hand the pattern to Dividing.
		/// </summary>
		const string CLEAR = "0";
		/// <summary>
		/// Given as the second argument to every two-argument unite call. selecting() and
		/// selecting_LF() use the one-argument unite instead.
		/// </summary>
		const bool LISTED = true;
		/// <summary>
		/// Passed as the append flag of StreamWriter, so an existing new_name is truncated and
		/// rewritten rather than extended.
		/// </summary>
		const bool NO_APPENDING = false;
		/// <summary>
		/// Returned by every public method when it catches an exception, and by counting when the
		/// input has no first line.
		/// </summary>
		const int ERROR_CODE = -1;
		/// <summary>
		/// Computed once in the constructor from pattern. Only selecting() and selecting_LF() read
		/// it, and only on their byte-sized branch.
		/// </summary>
		bool full_house;
		bool remove_separators;
		/// <summary>
		/// Only the two parameterless methods, selecting() and selecting_LF(), read this. When it
		/// is true they call reverse_unite and ignore pattern and full_house.
		/// </summary>
		bool way_of_arranging;	// all fields are reversed. (i.e. departed fields)
		/// <summary>
		/// Passed only to DividingEditing, in selecting_abolishing and selecting_abolishing_LF.
		/// </summary>
		char ascii;
		char separator;
		Encoding encoded;
		/// <summary>
		/// Decides which constructor overload is used. Values up to 0xFF (255) are cast to byte and
		/// passed after the separator, larger ones are passed as int before it.
		/// </summary>
		int field_count;
		string file_name, new_name, pattern;

		/// <summary>
		/// Argument order is encoding, input name, output name, pattern, field count, ascii,
		/// separator, separator-removal flag, reversal flag. pattern must not be null, because
		/// IndexOf is called on it here.
		/// </summary>
		public DestroyRebuild (Encoding e, string f, string n, string p, int c, char a, char s, bool r, bool w)
		{
			encoded = e;
			file_name = f;
			new_name = n;
			pattern = p;
			field_count = c;
			separator = s;
			remove_separators = r;	// duplicated separator's removal.
			way_of_arranging = w;	// field reversions.
			ascii = (char)(0xFF & a);
			// For example, a pattern of "111" gives true and "101" gives false.
			full_house = pattern.IndexOf (CLEAR) < 0;

        }
		/// <summary>
		/// Checks that all lines divide alike. The int returned for the first line is the
		/// reference, and each later line whose result differs is printed to the console through
		/// unite. Nothing is written to new_name. Returns -1 if the file has no lines.
		/// </summary>
		public int counting ()
		{
			int returning_number = 0;
			try {
				byte each_field_count;
				int first_count, current_count;
				string fields;
				StreamReader original_file = new StreamReader (file_name, encoded);
				// Both branches run the same steps and differ only in which constructor overload
				// receives field_count.
				if (field_count <= 0xFF) {
					each_field_count = (byte)field_count;
					fields = original_file.ReadLine();
					if (fields == null) {	// when the original file is empty.
						original_file.Close();
						return ERROR_CODE;
					}
					// In counting, one FieldsList is shared by the Dividing objects of all lines.
					// The selecting methods create a new list for each line.
					FieldsList fields_list = new FieldsList();
					Dividing dividing_fields = new Dividing (fields_list, separator, each_field_count, remove_separators);
					// The reference value. Every later line is compared with it, not with the line
					// just before.
					first_count = dividing_fields.mapping_fields_list (fields);
					while (true) {
						fields = original_file.ReadLine();
						if (fields == null) {
							break;
						}
						dividing_fields = new Dividing (fields_list, separator, each_field_count, remove_separators);
						current_count = dividing_fields.mapping_fields_list (fields);
						// For example, if the first line gives 5, a later line giving 4 or 6 is
						// printed and a line giving 5 is skipped.
						if (current_count != first_count) {
							Console.WriteLine (dividing_fields.unite (fields, LISTED));
						}
                    }
                }
				else {
					fields = original_file.ReadLine();
					if (fields == null) {	// when the original file is empty.
						original_file.Close();
						return ERROR_CODE;
					}
					FieldsList fields_list = new FieldsList();
					Dividing dividing_fields = new Dividing (fields_list, field_count, separator, remove_separators);
					first_count = dividing_fields.mapping_fields_list (fields);
					while (true) {
						fields = original_file.ReadLine();
						if (fields == null) {
							break;
						}
						dividing_fields = new Dividing (fields_list, field_count, separator, remove_separators);
						current_count = dividing_fields.mapping_fields_list (fields);
						if (current_count != first_count) {
							Console.WriteLine (dividing_fields.unite (fields, LISTED));
						}
					}
				}
				// Reached only when the loop ends normally. An exception jumps straight to the
				// handlers below without this Close.
				original_file.Close();
			} catch (IOException e) {
				Error.handler (e.ToString());
				Console.Error.Write ("StreamReader() error: ");
				Console.Error.WriteLine (file_name);
				returning_number = ERROR_CODE;
			} catch (Exception e) {
				Error.handler (e.ToString());
				returning_number = ERROR_CODE;
			}
			return returning_number;
		}
		/// <summary>
		/// Writes every line of the input to new_name, rebuilt by Dividing. When way_of_arranging
		/// is set it uses reverse_unite. Otherwise it uses unite, with the pattern applied when it
		/// contains a '0' or when field_count is above 255.
		/// </summary>
		public int selecting ()
		{
			int returning_number = 0;
			try {
				byte each_field_count;
				string fields;
				StreamReader original_file = new StreamReader (file_name, encoded);
				// Opened before any line is read, so new_name is truncated even if reading fails
				// later.
				StreamWriter separated_file = new StreamWriter (new_name, NO_APPENDING, encoded);
				// When reversing, pattern is not used at all, whatever full_house holds.
				if (way_of_arranging) {
					if (field_count <= 0xFF) {
						each_field_count = (byte)field_count;
						while (true) {
							fields = original_file.ReadLine();
							if (fields == null) {
								break;
							}
							FieldsList fields_list = new FieldsList();
							Dividing dividing_fields = new Dividing (fields_list, separator, each_field_count, remove_separators);
							// WriteLine ends each line with Environment.NewLine, not a fixed LF.
							// The _LF methods differ in this.
							separated_file.WriteLine (dividing_fields.reverse_unite (fields));
						}
					}
					else {
						while (true) {
							fields = original_file.ReadLine();
							if (fields == null) {
								break;
							}
							FieldsList fields_list = new FieldsList();
							Dividing dividing_fields = new Dividing (fields_list, field_count, separator, remove_separators);
							separated_file.WriteLine (dividing_fields.reverse_unite (fields));
						}
					}
				}
				else {
					if (field_count <= 0xFF) {
						each_field_count = (byte)field_count;
						// With no '0' in pattern, the constructor without pattern is used.
						// Otherwise the pattern goes to Dividing as well.
						if (full_house) {
							while (true) {
								fields = original_file.ReadLine();
								if (fields == null) {
									break;
								}
								FieldsList fields_list = new FieldsList();
								Dividing dividing_fields = new Dividing (fields_list, separator, each_field_count, remove_separators);
								separated_file.WriteLine (dividing_fields.unite (fields));
							}
						}
						else {
							while (true) {
								fields = original_file.ReadLine();
								if (fields == null) {
									break;
								}
								FieldsList fields_list = new FieldsList();
								// Same arguments as the constructor at 217, with pattern placed
								// after fields_list.
								Dividing dividing_fields = new Dividing (fields_list, pattern, separator, each_field_count, remove_separators);
								separated_file.WriteLine (dividing_fields.unite (fields));
							}
						}
					}
					else {
						// Above 255 fields there is no full_house test: the pattern overload is
						// always used, even for a pattern without '0'.
						while (true) {
							fields = original_file.ReadLine();
							if (fields == null) {
								break;
							}
							FieldsList fields_list = new FieldsList();
							Dividing dividing_fields = new Dividing (fields_list, pattern, field_count, separator, remove_separators);
							separated_file.WriteLine (dividing_fields.unite (fields));
						}
					}
				}
				original_file.Close();
				separated_file.Close();
			} catch (IOException e) {
				Error.handler (e.ToString());
				Console.Error.Write ("StreamReader() error: ");
				Console.Error.WriteLine (file_name);
				returning_number = ERROR_CODE;
			} catch (Exception e) {
				Error.handler (e.ToString());
				returning_number = ERROR_CODE;
			}
			return returning_number;
		}
		/// <summary>
		/// Applies one field-level edit to each line. A DividingRemoving runs editing for
		/// field_number on the line, and then unite with LISTED builds the text written to
		/// new_name. way_of_arranging and pattern are ignored.
		/// </summary>
		public int selecting (int field_number)
		{
			int returning_number = 0;
			try {
				byte each_field_count;
				string fields;
				StreamReader original_file = new StreamReader (file_name, encoded);
				StreamWriter separated_file = new StreamWriter (new_name, NO_APPENDING, encoded);
				if (field_count <= 0xFF) {
					each_field_count = (byte)field_count;
					while (true) {
						fields = original_file.ReadLine();
						if (fields == null) {
							break;
						}
						FieldsList fields_list = new FieldsList();
						DividingRemoving editing_fields = new DividingRemoving (fields_list, separator, each_field_count, remove_separators);
						// editing runs on the same object before unite, so the written line is
						// built after the edit on field_number.
						editing_fields.editing (fields, field_number);
						separated_file.WriteLine (editing_fields.unite (fields, LISTED));
					}
				}
				else {
					while (true) {
						fields = original_file.ReadLine();
						if (fields == null) {
							break;
						}
						FieldsList fields_list = new FieldsList();
						DividingRemoving editing_fields = new DividingRemoving (fields_list, field_count, separator, remove_separators);
						editing_fields.editing (fields, field_number);
						separated_file.WriteLine (editing_fields.unite (fields, LISTED));
					}
				}
				original_file.Close();
				separated_file.Close();
			} catch (IOException e) {
				Error.handler (e.ToString());
				Console.Error.Write ("StreamReader() error: ");
				Console.Error.WriteLine (file_name);
				returning_number = ERROR_CODE;
			} catch (Exception e) {
				Error.handler (e.ToString());
				returning_number = ERROR_CODE;
			}
			return returning_number;
		}
		/// <summary>
		/// Like selecting(int), but uses DividingExceptDakuten and hands it a pair of characters,
		/// fall and rise. The pair is chosen by substituted.
		/// </summary>
		public int selecting_except_dakuten (int field_number, bool substituted)
		{
			const char SOUNDMARK_DAKUTEN = '\u00de';
			const char SOUNDMARK_HANDAKUTEN = '\u00df';
			char fall, rise;
			int returning_number = 0;
			// When substituted is true the pair is 'H' and 'I'. Otherwise it is U+00DE and U+00DF.
			if (substituted) {
				fall = '\u0048';	// 'H'
				rise = '\u0049'; // 'I'
			}
			else {
				fall = SOUNDMARK_DAKUTEN;	// Replaced soundmarks.
				rise = SOUNDMARK_HANDAKUTEN;	// Replaced soundmarks.
			}
			try {
				byte each_field_count;
				string fields;
				StreamReader original_file = new StreamReader (file_name, encoded);
				StreamWriter separated_file = new StreamWriter (new_name, NO_APPENDING, encoded);
				if (field_count <= 0xFF) {
					each_field_count = (byte)field_count;
					while (true) {
						fields = original_file.ReadLine();
						if (fields == null) {
							break;
						}
						FieldsList fields_list = new FieldsList();
						// The variable has the base type Dividing, but it holds a
						// DividingExceptDakuten built with fall and rise.
						Dividing dividing_fields = new DividingExceptDakuten (fields_list, separator, each_field_count, remove_separators, fall, rise);
						dividing_fields.editing (fields, field_number);
						separated_file.WriteLine (dividing_fields.unite (fields, LISTED));
					}
				}
				else {
					while (true) {
						fields = original_file.ReadLine();
						if (fields == null) {
							break;
						}
						FieldsList fields_list = new FieldsList();
						Dividing dividing_fields = new DividingExceptDakuten (fields_list, field_count, separator, remove_separators, fall, rise);
						dividing_fields.editing (fields, field_number);
						separated_file.WriteLine (dividing_fields.unite (fields, LISTED));
					}
				}
				original_file.Close();
				separated_file.Close();
			} catch (IOException e) {
				Error.handler (e.ToString());
				Console.Error.Write ("StreamReader() error: ");
				Console.Error.WriteLine (file_name);
				returning_number = ERROR_CODE;
			} catch (Exception e) {
				Error.handler (e.ToString());
				returning_number = ERROR_CODE;
			}
			return returning_number;
		}
		/// <summary>
		/// Does the same per-line work as selecting_except_dakuten, but collects all output in
		/// memory and writes it in one go with LF line endings.
		/// </summary>
		public int selecting_except_dakuten_LF (int field_number, bool substituted)
		{
			const char SOUNDMARK_DAKUTEN = '\u00de';
			const char SOUNDMARK_HANDAKUTEN = '\u00df';
			char fall, rise;
			int returning_number = 0;
			if (substituted) {
				fall = '\u0048';	// 'H'
				rise = '\u0049'; // 'I'
			}
			else {
				fall = SOUNDMARK_DAKUTEN;	// Replaced soundmarks.
				rise = SOUNDMARK_HANDAKUTEN;	// Replaced soundmarks.
			}
			try {
				byte each_field_count;
				// separatorFollows adds '\n' after each line, so the file always ends with an LF
				// and no CR is ever written.
				ComboAppend combo = new ComboAppend ('\n');// separator is LF.
				string fields;
				StreamReader original_file = new StreamReader (file_name, encoded);
				if (field_count <= 0xFF) {
					each_field_count = (byte)field_count;
					while (true) {
						fields = original_file.ReadLine();
						if (fields == null) {
							break;
						}
						FieldsList fields_list = new FieldsList();
						Dividing dividing_fields = new DividingExceptDakuten (fields_list, separator, each_field_count, remove_separators, fall, rise);
						dividing_fields.editing (fields, field_number);
						combo.separatorFollows (dividing_fields.unite (fields, LISTED));
					}
				}
				else {
					while (true) {
						fields = original_file.ReadLine();
						if (fields == null) {
							break;
						}
						FieldsList fields_list = new FieldsList();
						Dividing dividing_fields = new DividingExceptDakuten (fields_list, field_count, separator, remove_separators, fall, rise);
						dividing_fields.editing (fields, field_number);
						combo.separatorFollows (dividing_fields.unite (fields, LISTED));
					}
				}
				// The input is fully read and closed before new_name is touched.
				original_file.Close();
				// File.OpenWrite does not truncate an existing file. Deleting first keeps the tail
				// of a longer old file from surviving past the new bytes. Delete does nothing if
				// the file is absent.
				File.Delete (new_name);
				Stream separated_file = File.OpenWrite (new_name);
				// GetBytes yields no preamble, so unlike the StreamWriter methods this writes no
				// byte-order mark, even for an encoding that has one.
				byte[] joined = encoded.GetBytes (combo.built());
				separated_file.Write (joined, 0, joined.Length);
				separated_file.Close();
			} catch (IOException e) {
				Error.handler (e.ToString());
				Console.Error.Write ("StreamReader() error: ");
				Console.Error.WriteLine (file_name);
				returning_number = ERROR_CODE;
			} catch (Exception e) {
				Error.handler (e.ToString());
				returning_number = ERROR_CODE;
			}
			return returning_number;
		}
		/// <summary>
		/// Per line, a DividingEditing built with the masked ascii character runs editing on
		/// field_number, and unite with LISTED gives the written line.
		/// </summary>
		public int selecting_abolishing (int field_number)
		{
			int returning_number = 0;
			try {
				byte each_field_count;
				string fields;
				StreamReader original_file = new StreamReader (file_name, encoded);
				StreamWriter separated_file = new StreamWriter (new_name, NO_APPENDING, encoded);
				if (field_count <= 0xFF) {
					each_field_count = (byte)field_count;
					while (true) {
						fields = original_file.ReadLine();
						if (fields == null) {
							break;
						}
						FieldsList fields_list = new FieldsList();
						Dividing dividing_fields = new DividingEditing (fields_list, separator, each_field_count, remove_separators, ascii);
						dividing_fields.editing (fields, field_number);
						separated_file.WriteLine (dividing_fields.unite (fields, LISTED));
					}
				}
				else {
					while (true) {
						fields = original_file.ReadLine();
						if (fields == null) {
							break;
						}
						FieldsList fields_list = new FieldsList();
						Dividing dividing_fields = new DividingEditing (fields_list, field_count, separator, remove_separators, ascii);
						dividing_fields.editing (fields, field_number);
						separated_file.WriteLine (dividing_fields.unite (fields, LISTED));
					}
				}
				original_file.Close();
				separated_file.Close();
			} catch (IOException e) {
				Error.handler (e.ToString());
				Console.Error.Write ("StreamReader() error: ");
				Console.Error.WriteLine (file_name);
				returning_number = ERROR_CODE;
			} catch (Exception e) {
				Error.handler (e.ToString());
				returning_number = ERROR_CODE;
			}
			return returning_number;
		}
		/// <summary>
		/// Uses plain Dividing. extracting_decimal_from_field is called for field_number before
		/// unite builds the written line.
		/// </summary>
		public int selecting_extracting_decimal (int field_number)
		{
			int returning_number = 0;
			try {
				byte each_field_count;
				string fields;
				StreamReader original_file = new StreamReader (file_name, encoded);
				StreamWriter separated_file = new StreamWriter (new_name, NO_APPENDING, encoded);
				if (field_count <= 0xFF) {
					each_field_count = (byte)field_count;
					while (true) {
						fields = original_file.ReadLine();
						if (fields == null) {
							break;
						}
						FieldsList fields_list = new FieldsList();
						Dividing dividing_fields = new Dividing (fields_list, separator, each_field_count, remove_separators);
						dividing_fields.extracting_decimal_from_field (fields, field_number);
						separated_file.WriteLine (dividing_fields.unite (fields, LISTED));
					}
				}
				else {
					while (true) {
						fields = original_file.ReadLine();
						if (fields == null) {
							break;
						}
						FieldsList fields_list = new FieldsList();
						Dividing dividing_fields = new Dividing (fields_list, field_count, separator, remove_separators);
						dividing_fields.extracting_decimal_from_field (fields, field_number);
						separated_file.WriteLine (dividing_fields.unite (fields, LISTED));
					}
				}
				original_file.Close();
				separated_file.Close();
			} catch (IOException e) {
				Error.handler (e.ToString());
				Console.Error.Write ("StreamReader() error: ");
				Console.Error.WriteLine (file_name);
				returning_number = ERROR_CODE;
			} catch (Exception e) {
				Error.handler (e.ToString());
				returning_number = ERROR_CODE;
			}
			return returning_number;
		}
		/// <summary>
		/// Same flow as selecting_extracting_decimal, with extracting_integer_from_field on
		/// field_number instead.
		/// </summary>
		public int selecting_extracting_integer (int field_number)
		{
			int returning_number = 0;
			try {
				byte each_field_count;
				string fields;
				StreamReader original_file = new StreamReader (file_name, encoded);
				StreamWriter separated_file = new StreamWriter (new_name, NO_APPENDING, encoded);
				if (field_count <= 0xFF) {
					each_field_count = (byte)field_count;
					while (true) {
						fields = original_file.ReadLine();
						if (fields == null) {
							break;
						}
						FieldsList fields_list = new FieldsList();
						Dividing dividing_fields = new Dividing (fields_list, separator, each_field_count, remove_separators);
						dividing_fields.extracting_integer_from_field (fields, field_number);
						separated_file.WriteLine (dividing_fields.unite (fields, LISTED));
					}
				}
				else {
					while (true) {
						fields = original_file.ReadLine();
						if (fields == null) {
							break;
						}
						FieldsList fields_list = new FieldsList();
						Dividing dividing_fields = new Dividing (fields_list, field_count, separator, remove_separators);
						dividing_fields.extracting_integer_from_field (fields, field_number);
						separated_file.WriteLine (dividing_fields.unite (fields, LISTED));
					}
				}
				original_file.Close();
				separated_file.Close();
			} catch (IOException e) {
				Error.handler (e.ToString());
				Console.Error.Write ("StreamReader() error: ");
				Console.Error.WriteLine (file_name);
				returning_number = ERROR_CODE;
			} catch (Exception e) {
				Error.handler (e.ToString());
				returning_number = ERROR_CODE;
			}
			return returning_number;
		}
		/// <summary>
		/// The in-memory LF counterpart of selecting(). It takes the same branches on
		/// way_of_arranging, field_count and full_house, and joins each line's result with '\n'
		/// before writing once.
		/// </summary>
		public int selecting_LF ()
		{
			int returning_number = 0;
			try {
				byte each_field_count;
				ComboAppend combo = new ComboAppend ('\n');// separator is LF.
				string fields;
				StreamReader original_file = new StreamReader (file_name, encoded);
				if (way_of_arranging) {
					if (field_count <= 0xFF) {
						each_field_count = (byte)field_count;
						while (true) {
							fields = original_file.ReadLine();
							if (fields == null) {
								break;
							}
							FieldsList fields_list = new FieldsList();
							Dividing dividing_fields = new Dividing (fields_list, separator, each_field_count, remove_separators);
							combo.separatorFollows (dividing_fields.reverse_unite (fields));
						}
					}
					else {
						while (true) {
							fields = original_file.ReadLine();
							if (fields == null) {
								break;
							}
							FieldsList fields_list = new FieldsList();
							Dividing dividing_fields = new Dividing (fields_list, field_count, separator, remove_separators);
							combo.separatorFollows (dividing_fields.reverse_unite (fields));
						}
					}
				}
				else {
					if (field_count <= 0xFF) {
						each_field_count = (byte)field_count;
						// As in selecting(), full_house matters only here. The branch above 255
						// always passes pattern.
						if (full_house) {
							while (true) {
								fields = original_file.ReadLine();
								if (fields == null) {
									break;
								}
								FieldsList fields_list = new FieldsList();
								Dividing dividing_fields = new Dividing (fields_list, separator, each_field_count, remove_separators);
								combo.separatorFollows (dividing_fields.unite (fields));
							}
						}
						else {
							while (true) {
								fields = original_file.ReadLine();
								if (fields == null) {
									break;
								}
								FieldsList fields_list = new FieldsList();
								Dividing dividing_fields = new Dividing (fields_list, pattern, separator, each_field_count, remove_separators);
								combo.separatorFollows (dividing_fields.unite (fields));
							}
						}
					}
					else {
						while (true) {
							fields = original_file.ReadLine();
							if (fields == null) {
								break;
							}
							FieldsList fields_list = new FieldsList();
							Dividing dividing_fields = new Dividing (fields_list, pattern, field_count, separator, remove_separators);
							combo.separatorFollows (dividing_fields.unite (fields));
						}
					}
				}
				original_file.Close();
				// Deleted before OpenWrite so that no bytes of an older, longer file remain after
				// the new content.
				File.Delete (new_name);
				Stream separated_file = File.OpenWrite (new_name);
				byte[] joined = encoded.GetBytes (combo.built());
				separated_file.Write (joined, 0, joined.Length);
				separated_file.Close();
			} catch (IOException e) {
				Error.handler (e.ToString());
				Console.Error.Write ("StreamReader() error: ");
				Console.Error.WriteLine (file_name);
				returning_number = ERROR_CODE;
			} catch (Exception e) {
				Error.handler (e.ToString());
				returning_number = ERROR_CODE;
			}
			return returning_number;
		}
		/// <summary>
		/// The LF counterpart of selecting(int). DividingRemoving edits field_number on each line,
		/// and the results are joined with '\n' and written at the end.
		/// </summary>
		public int selecting_LF (int field_number)
		{
			int returning_number = 0;
			try {
				byte each_field_count;
				ComboAppend combo = new ComboAppend ('\n');// separator is LF.
				string fields;
				StreamReader original_file = new StreamReader (file_name, encoded);
				if (field_count <= 0xFF) {
					each_field_count = (byte)field_count;
					while (true) {
						fields = original_file.ReadLine();
						if (fields == null) {
							break;
						}
						FieldsList fields_list = new FieldsList();
						DividingRemoving editing_fields = new DividingRemoving (fields_list, separator, each_field_count, remove_separators);
						editing_fields.editing (fields, field_number);
						combo.separatorFollows (editing_fields.unite (fields, LISTED));
					}
				}
				else {
					while (true) {
						fields = original_file.ReadLine();
						if (fields == null) {
							break;
						}
						FieldsList fields_list = new FieldsList();
						DividingRemoving editing_fields = new DividingRemoving (fields_list, field_count, separator, remove_separators);
						editing_fields.editing (fields, field_number);
						combo.separatorFollows (editing_fields.unite (fields, LISTED));
					}
				}
				original_file.Close();
				// Same delete-then-OpenWrite step as in selecting_LF(), writing raw encoded bytes
				// without a preamble.
				File.Delete (new_name);
				Stream separated_file = File.OpenWrite (new_name);
				byte[] joined = encoded.GetBytes (combo.built());
				separated_file.Write (joined, 0, joined.Length);
				separated_file.Close();
			} catch (IOException e) {
				Error.handler (e.ToString());
				Console.Error.Write ("StreamReader() error: ");
				Console.Error.WriteLine (file_name);
				returning_number = ERROR_CODE;
			} catch (Exception e) {
				Error.handler (e.ToString());
				returning_number = ERROR_CODE;
			}
			return returning_number;
		}
		/// <summary>
		/// The LF counterpart of selecting_abolishing. Each line is edited by a DividingEditing
		/// that carries ascii, and the whole result is written once at the end.
		/// </summary>
		public int selecting_abolishing_LF (int field_number)
		{
			int returning_number = 0;
			try {
				byte each_field_count;
				ComboAppend combo = new ComboAppend ('\n');// separator is LF.
				string fields;
				StreamReader original_file = new StreamReader (file_name, encoded);
				if (field_count <= 0xFF) {
					each_field_count = (byte)field_count;
					while (true) {
						fields = original_file.ReadLine();
						if (fields == null) {
							break;
						}
						FieldsList fields_list = new FieldsList();
						Dividing dividing_fields = new DividingEditing (fields_list, separator, each_field_count, remove_separators, ascii);
						dividing_fields.editing (fields, field_number);
						combo.separatorFollows (dividing_fields.unite (fields, LISTED));
					}
				}
				else {
					while (true) {
						fields = original_file.ReadLine();
						if (fields == null) {
							break;
						}
						FieldsList fields_list = new FieldsList();
						Dividing dividing_fields = new DividingEditing (fields_list, field_count, separator, remove_separators, ascii);
						dividing_fields.editing (fields, field_number);
						combo.separatorFollows (dividing_fields.unite (fields, LISTED));
					}
				}
				original_file.Close();
				File.Delete (new_name);
				Stream separated_file = File.OpenWrite (new_name);
				byte[] joined = encoded.GetBytes (combo.built());
				separated_file.Write (joined, 0, joined.Length);
				separated_file.Close();
			} catch (IOException e) {
				Error.handler (e.ToString());
				Console.Error.Write ("StreamReader() error: ");
				Console.Error.WriteLine (file_name);
				returning_number = ERROR_CODE;
			} catch (Exception e) {
				Error.handler (e.ToString());
				returning_number = ERROR_CODE;
			}
			return returning_number;
		}
		/// <summary>
		/// The LF counterpart of selecting_extracting_decimal. The output is buffered in combo and
		/// written as one byte array.
		/// </summary>
		public int selecting_extracting_decimal_LF (int field_number)
		{
			int returning_number = 0;
			try {
				byte each_field_count;
				ComboAppend combo = new ComboAppend ('\n');// separator is LF.
				string fields;
				StreamReader original_file = new StreamReader (file_name, encoded);
				if (field_count <= 0xFF) {
					each_field_count = (byte)field_count;
					while (true) {
						fields = original_file.ReadLine();
						if (fields == null) {
							break;
						}
						FieldsList fields_list = new FieldsList();
						Dividing dividing_fields = new Dividing (fields_list, separator, each_field_count, remove_separators);
						dividing_fields.extracting_decimal_from_field (fields, field_number);
						combo.separatorFollows (dividing_fields.unite (fields, LISTED));
					}
				}
				else {
					while (true) {
						fields = original_file.ReadLine();
						if (fields == null) {
							break;
						}
						FieldsList fields_list = new FieldsList();
						Dividing dividing_fields = new Dividing (fields_list, field_count, separator, remove_separators);
						dividing_fields.extracting_decimal_from_field (fields, field_number);
						combo.separatorFollows (dividing_fields.unite (fields, LISTED));
					}
				}
				original_file.Close();
				File.Delete (new_name);
				Stream separated_file = File.OpenWrite (new_name);
				byte[] joined = encoded.GetBytes (combo.built());
				separated_file.Write (joined, 0, joined.Length);
				separated_file.Close();
			} catch (IOException e) {
				Error.handler (e.ToString());
				Console.Error.Write ("StreamReader() error: ");
				Console.Error.WriteLine (file_name);
				returning_number = ERROR_CODE;
			} catch (Exception e) {
				Error.handler (e.ToString());
				returning_number = ERROR_CODE;
			}
			return returning_number;
		}
		/// <summary>
		/// The LF counterpart of selecting_extracting_integer. Every output line, including the
		/// last, ends with '\n'.
		/// </summary>
		public int selecting_extracting_integer_LF (int field_number)
		{
			int returning_number = 0;
			try {
				byte each_field_count;
				ComboAppend combo = new ComboAppend ('\n');// separator is LF.
				string fields;
				StreamReader original_file = new StreamReader (file_name, encoded);
				if (field_count <= 0xFF) {
					each_field_count = (byte)field_count;
					while (true) {
						fields = original_file.ReadLine();
						if (fields == null) {
							break;
						}
						FieldsList fields_list = new FieldsList();
						Dividing dividing_fields = new Dividing (fields_list, separator, each_field_count, remove_separators);
						dividing_fields.extracting_integer_from_field (fields, field_number);
						combo.separatorFollows (dividing_fields.unite (fields, LISTED));
					}
				}
				else {
					while (true) {
						fields = original_file.ReadLine();
						if (fields == null) {
							break;
						}
						FieldsList fields_list = new FieldsList();
						Dividing dividing_fields = new Dividing (fields_list, field_count, separator, remove_separators);
						dividing_fields.extracting_integer_from_field (fields, field_number);
						combo.separatorFollows (dividing_fields.unite (fields, LISTED));
					}
				}
				original_file.Close();
				File.Delete (new_name);
				Stream separated_file = File.OpenWrite (new_name);
				byte[] joined = encoded.GetBytes (combo.built());
				separated_file.Write (joined, 0, joined.Length);
				separated_file.Close();
			} catch (IOException e) {
				Error.handler (e.ToString());
				Console.Error.Write ("StreamReader() error: ");
				Console.Error.WriteLine (file_name);
				returning_number = ERROR_CODE;
			} catch (Exception e) {
				Error.handler (e.ToString());
				returning_number = ERROR_CODE;
			}
			return returning_number;
		}
	}
}
