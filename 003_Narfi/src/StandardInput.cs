/*
 * Streams standard input one line at a time through field processors until ReadLine returns null,
 * and writes each resulting line to standard output. Each public method follows the same pattern:
 * it picks a constructor overload by field count, builds a FieldsList and a processor from the
 * Dividing family, applies one operation and prints the united line. The settings fixed in the
 * constructor are shared by all methods and never change afterwards. Any exception is written to
 * error.txt through Error.handler and makes the method return -1; a run that ends normally returns
 * 0.
 */
using System;
using System.IO;
using System.Text;
namespace Narfi {
    class StandardInput {
        /// <summary>
        /// Passed as the second argument of unite by each method except the parameterless
        /// standard_input_output, which calls the one-argument unite.
        /// </summary>
        const bool LISTED              = true;
        const bool NO_APPENDING        = false;
        /// <summary>
        /// Returned by standard_input_counting when its first read finds no input, and stored in
        /// finished by every catch block.
        /// </summary>
        const int  ERROR_CODE          = -1;
        /// <summary>
        /// The constructor looks for this substring in pattern; when it is absent, full_house is
        /// set, and the byte-sized branch of standard_input_output skips the pattern-aware
        /// constructor.
        /// </summary>
        const string CLEAR             = "0";
        /// <summary>
        /// Only the parameterless standard_input_output reads this, and only when the field count
        /// is at most 255.
        /// </summary>
        bool full_house;
        bool remove_separators;
        /// <summary>
        /// When true, the parameterless standard_input_output prints reverse_unite for each line
        /// and ignores pattern and full_house.
        /// </summary>
        bool way_of_arranging;
        /// <summary>
        /// Only DividingEditing receives this value, in standard_input_abolishing.
        /// </summary>
        char ascii;
        char separator;
        Encoding encoded;
        /// <summary>
        /// Values up to 255 are narrowed to a byte and go to overloads that take the separator
        /// before the count. Larger values are passed as int to overloads that take the count
        /// before the separator.
        /// </summary>
        int field_count;
        string pattern;

        /// <summary>
        /// Stores the settings as given, except a, which is masked to its low byte, and works out
        /// full_house from p. A null p throws at the IndexOf call, so no object is built.
        /// </summary>
        public StandardInput ( Encoding e, string p, int c,
        char a, char s, bool r, bool w ) {
            encoded = e;
            pattern = p;
            field_count = c;
            separator = s;
            remove_separators = r;
            way_of_arranging = w;
            // Masking with 255 keeps only the low 8 bits: for example U+00E9 stays U+00E9, while
            // U+3042 becomes U+0042 ('B').
            ascii = (char)(255 & a);
            // Example: pattern "111" gives full_house true, while "1101" gives false because
            // IndexOf finds "0" at index 2.
            full_house = pattern.IndexOf ( CLEAR ) < 0;
        }

        /// <summary>
        /// Uses the first line as a reference: its mapping_fields_list result is kept, and each
        /// later line whose result differs is printed through unite. Matching lines and the first
        /// line itself are never printed. Returns -1 for empty input or after an exception,
        /// otherwise 0.
        /// </summary>
        public int standard_input_counting () {
            byte covered_count;
            int  current_count, first_count;
            int  finished                  = 0;
            Dividing processor;
            FieldsList  list;
            string line;

            try {
                if ( field_count <= 255 ) {
                    covered_count = (byte)field_count;

                    // The reference line is read before the loop so that its count can be compared
                    // with each following line.
                    line = Console.ReadLine();

                    // Empty input is reported as -1 here, whereas the other methods return 0 when
                    // they read nothing.
                    if ( line == null ) {
                        return ERROR_CODE;
                    }

                    // Only this method creates the FieldsList once and passes the same instance to
                    // every processor, including the one for the reference line; the other methods
                    // create a new list for each line.
                    list      = new FieldsList ( );
                    processor = new Dividing  ( list, separator,
                                                covered_count, remove_separators );

                    first_count = processor.mapping_fields_list ( line );

                    while ( true ) {
                        line = Console.ReadLine ();

                        if ( line == null ) {
                            break;
                        }

                        // A new processor is built for each line, while list stays the single
                        // instance created above.
                        processor    = new Dividing ( list, separator,
                                                      covered_count,
                                                      remove_separators );
                        current_count = processor.mapping_fields_list ( line );
                        // Example: if the first line maps to 5 and a later line maps to 4, the
                        // later line is written out; a later line that maps to 5 produces no
                        // output.
                        if ( current_count != first_count ) {
                            Console.WriteLine ( processor
                                                .unite ( line, LISTED ) );
                        }
                    }

                } else {
                    line = Console.ReadLine ();
                    if ( line == null ) {
                        return ERROR_CODE;
                    }

                    list      = new FieldsList ( );
                    // Same flow as the byte branch, but this overload takes the int count before
                    // the separator.
                    processor = new Dividing ( list, field_count, separator,
                                               remove_separators );
                    first_count = processor.mapping_fields_list ( line );

                    while ( true ) {
                        line = Console.ReadLine ( );
                        if ( line == null ) {
                            break;
                        }

                        processor    = new Dividing ( list, field_count,
                                                      separator,
                                                      remove_separators );
                        current_count = processor.mapping_fields_list ( line );
                        if ( current_count != first_count ) {
                            Console.WriteLine ( processor
                                                .unite ( line, LISTED ) );
                        }

                    }
                }
            }

            catch ( IOException i ) {
                // Error.handler overwrites error.txt, so only the last logged failure remains, and
                // errors while writing the log stay inside Error. Calling handler directly does
                // not change the message that Error.info reports.
                Error.handler ( i.ToString( ) );
                finished = ERROR_CODE;
            }

            catch ( Exception c ) {
                Error.handler ( c.ToString( ) );
                finished = ERROR_CODE;
            }

            return finished;
        }

        /// <summary>
        /// Rebuilds each input line with DividingEditing, passing field_number and the masked ascii
        /// character, and prints the result through unite, so each line read yields one output
        /// line. Empty input prints nothing and returns 0.
        /// </summary>
        public int standard_input_abolishing ( int field_number ) {
            byte covered_count;
            int  finished = 0;
            DividingEditing processor;
            FieldsList list;
            string line;

            try {
                if ( field_count <= 255 ) {
                    covered_count = (byte)field_count;

                    while ( true ) {
                        line = Console.ReadLine( );
                        if ( line == null ) {
                            break;
                        }

                        // A new list and processor for each line keep state from one line out of
                        // the next.
                        list      = new FieldsList ( );
                        processor = new DividingEditing ( list, separator,
                                                      covered_count,
                                                      remove_separators, ascii );

                        // field_number is passed on as given; no range check happens here.
                        processor.editing ( line, field_number );
                        Console.WriteLine ( processor
                                            .unite ( line, LISTED ) );
                    }
                } else {
                    while ( true ) {
                        line = Console.ReadLine( );
                        if ( line == null ) {
                            break;
                        }

                        list = new FieldsList ( );
                        // Same as the byte branch, using the overload that takes the int count
                        // before the separator.
                        processor = new DividingEditing ( list, field_count,
                                                          separator,
                                                          remove_separators, ascii );

                        processor.editing ( line, field_number );
                        Console.WriteLine ( processor
                                            .unite ( line, LISTED ) );
                    }
                }
            }

            catch ( IOException i ) {
                Error.handler ( i.ToString( ) );
                finished = ERROR_CODE;
            }

            catch ( Exception c ) {
                Error.handler ( c.ToString( ) );
                finished = ERROR_CODE;
            }

            return finished;
        }

        /// <summary>
        /// Prints each line after DividingRemoving's editing has been applied with field_number.
        /// The processor variable is typed Dividing, so DividingRemoving has to derive from
        /// Dividing. Each line read yields one output line, and empty input returns 0.
        /// </summary>
        public int standard_input_output ( int field_number ) {
            byte covered_count;
            int  finished       = 0;
            Dividing      processor;
            FieldsList    list;
            string line;

            try {
                if ( field_count <= 255 ) {
                    covered_count = (byte)field_count;

                    while ( true ) {
                        line = Console.ReadLine( );
                        if ( line == null ) {
                            break;
                        }

                        list      = new FieldsList ( );
                        processor = new DividingRemoving ( list, separator,
                                                      covered_count,
                                                      remove_separators );

                        processor.editing ( line, field_number );
                        Console.WriteLine ( processor
                                            .unite ( line, LISTED ) );
                    }
                } else {
                    while ( true ) {
                        line = Console.ReadLine ( );
                        if ( line == null ) {
                            break;
                        }

                        list = new FieldsList( );
                        processor = new DividingRemoving ( list, field_count,
                                                          separator,
                                                          remove_separators );

                        processor.editing ( line, field_number );
                        Console.WriteLine ( processor
                                            .unite ( line, LISTED ) );
                    }
                }
            }

            catch ( IOException i ) {
                Error.handler ( i.ToString( ) );
                finished = ERROR_CODE;
            }

            catch ( Exception c ) {
                Error.handler ( c.ToString( ) );
                finished = ERROR_CODE;
            }

            return finished;
        }
        /// <summary>
        /// Same per-line flow with DividingExceptDakuten, which also receives the characters fall
        /// and rise. substituted replaces the default pair U+00DE and U+00DF with the ASCII letters
        /// 'H' and 'I'; both pairs are consecutive code points.
        /// </summary>
        public int standard_input_output_except_dakuten ( int field_number, bool substituted ) {
            byte covered_count;
            int  finished        = 0;
            char fall            = 'Þ';
            char rise = 'ß';
            Dividing      processor;
            FieldsList    list;
            string line;

            // The pair is chosen once, before reading, so every line in the run uses the same two
            // characters.
            if ( substituted ) {
                fall            = 'H';
                rise = 'I';
            }

            try {
                if ( field_count <= 255 ) {
                    covered_count = (byte)field_count;

                    while ( true ) {
                        line = Console.ReadLine ( );
                        if ( line == null ) {
                            break;
                        }

                        list = new FieldsList ( );
                        processor = new DividingExceptDakuten ( list, separator,
                                                      covered_count,
                                                      remove_separators,
                                                      fall, rise );

                        processor.editing ( line, field_number );
                        Console.WriteLine ( processor
                                            .unite ( line, LISTED ) );
                    }
                } else {
                    while ( true ) {
                        line = Console.ReadLine ( );
                        if ( line == null ) {
                            break;
                        }

                        list = new FieldsList ( );
                        processor = new DividingExceptDakuten ( list, field_count,
                                                          separator,
                                                          remove_separators,
                                                          fall, rise );

                        processor.editing ( line, field_number );
                        Console.WriteLine ( processor.unite ( line, LISTED ) );
                    }
                }
            }

            catch ( IOException i ) {
                Error.handler ( i.ToString ( ) );
                finished = ERROR_CODE;
            }

            catch ( Exception c ) {
                Error.handler ( c.ToString ( ) );
                finished = ERROR_CODE;
            }

            return finished;
        }

        /// <summary>
        /// Applies extracting_decimal_from_field with field_number on a plain Dividing, then prints
        /// unite's result for every line.
        /// </summary>
        public int standard_input_extracting_decimal ( int field_number ) {
            byte covered_count;
            int  finished = 0;
            Dividing      processor;
            FieldsList    list;
            string line;

            try {
                if ( field_count <= 255 ) {
                    covered_count = (byte)field_count;

                    while ( true ) {
                        line = Console.ReadLine ( );
                        if ( line == null ) {
                            break;
                        }

                        list = new FieldsList ( );
                        processor = new Dividing ( list, separator,
                                                      covered_count,
                                                      remove_separators );

                        processor.extracting_decimal_from_field ( line, field_number );
                        Console.WriteLine ( processor
                                            .unite ( line, LISTED ) );
                    }
                } else {
                    while ( true ) {
                        line = Console.ReadLine ( );
                        if ( line == null ) {
                            break;
                        }

                        list = new FieldsList ( );
                        processor = new Dividing ( list, field_count,
                                                          separator,
                                                          remove_separators );

                        processor.extracting_decimal_from_field ( line, field_number );

                        Console.WriteLine ( processor
                                            .unite ( line, LISTED ) );
                    }
                }
            }

            catch ( IOException i ) {
                Error.handler ( i.ToString ( ) );
                finished = ERROR_CODE;
            }

            catch ( Exception c ) {
                Error.handler ( c.ToString ( ) );
                finished = ERROR_CODE;
            }

            return finished;
        }

        /// <summary>
        /// Same flow as the decimal variant, but calls extracting_integer_from_field.
        /// </summary>
        public int standard_input_extracting_integer ( int field_number ) {
            byte covered_count;
            int  finished = 0;
            Dividing      processor;
            FieldsList    list;
            string line;

            try {
                if ( field_count <= 255 ) {
                    covered_count = (byte)field_count;

                    while ( true ) {
                        line = Console.ReadLine ( );
                        if ( line == null ) {
                            break;
                        }

                        list = new FieldsList ( );
                        processor = new Dividing ( list, separator,
                                                      covered_count,
                                                      remove_separators );

                        processor.extracting_integer_from_field ( line, field_number );
                        Console.WriteLine ( processor
                                            .unite ( line, LISTED ) );
                    }
                } else {
                    while ( true ) {
                        line = Console.ReadLine ( );
                        if ( line == null ) {
                            break;
                        }

                        list = new FieldsList ( );
                        processor = new Dividing ( list, field_count,
                                                          separator,
                                                          remove_separators );

                        processor.extracting_integer_from_field ( line, field_number );
                        Console.WriteLine ( processor
                                            .unite ( line, LISTED ) );
                    }
                }
            }

            catch ( IOException i ) {
                Error.handler ( i.ToString ( ) );
                finished = ERROR_CODE;
            }

            catch ( Exception c ) {
                Error.handler ( c.ToString ( ) );
                finished = ERROR_CODE;
            }

            return finished;
        }

        /// <summary>
        /// Chooses among three outputs for each line. With way_of_arranging set, reverse_unite is
        /// printed. Otherwise, for counts up to 255, the plain constructor is used when full_house
        /// holds and the pattern-aware one when it does not; for larger counts the pattern-aware
        /// constructor is always used, whatever full_house is. Here unite takes only the line,
        /// without LISTED.
        /// </summary>
        public int standard_input_output () {
            byte covered_count;
            int  finished = 0;
            Dividing      processor;
            FieldsList    list;
            string line;

            try {
                // way_of_arranging is tested before field_count, so pattern plays no part in
                // reversed output.
                if ( way_of_arranging ) {
                    if ( field_count <= 255 ) {
                        covered_count = (byte)field_count;

                        while ( true ) {
                            line = Console.ReadLine ( );
                            if ( line == null ) {
                                break;
                            }

                            list = new FieldsList ( );
                            processor = new Dividing ( list, separator,
                                                          covered_count,
                                                          remove_separators );

                            Console.WriteLine ( processor.reverse_unite ( line ) );
                        }
                    } else {
                        while ( true ) {
                            line = Console.ReadLine ( );
                            if ( line == null ) {
                                break;
                            }

                            list = new FieldsList ( );
                            processor = new Dividing ( list, field_count,
                                                      separator,
                                                      remove_separators );

                            Console.WriteLine ( processor.reverse_unite ( line ) );
                        }
                    }
                }

                else {
                    if ( field_count <= 255 ) {
                        covered_count = (byte)field_count;

                        // Example: pattern "111" selects this loop, while "1101" goes to the
                        // pattern-aware overload below.
                        if ( full_house ) {
                            while ( true ) {
                                line = Console.ReadLine ( );
                                if ( line == null ) {
                                    break;
                                }

                                list = new FieldsList ( );
                                processor = new Dividing ( list, separator,
                                                      covered_count,
                                                      remove_separators );

                                Console.WriteLine ( processor.unite ( line ) );

                            }
                        } else {
                            while ( true ) {
                                line = Console.ReadLine ( );
                                if ( line == null ) {
                                    break;
                                }

                                list      = new FieldsList ( );
                                // This overload takes pattern before the separator and the byte
                                // count.
                                processor = new Dividing ( list, pattern,
                                                           separator,
                                                           covered_count,
                                                           remove_separators );

                                Console.WriteLine ( processor.unite ( line ) );

                            }
                        }
                    } else {
                        // full_house is not checked here, so a pattern with no "0" still goes to
                        // the pattern-aware overload.
                        while ( true ) {
                            line = Console.ReadLine ( );
                            if ( line == null ) {
                                break;
                            }

                            list = new FieldsList ( );
                            // The int overload takes pattern, then field_count, then separator, an
                            // order that differs from the byte overload above.
                            processor = new Dividing ( list, pattern,
                                                      field_count,
                                                      separator,
                                                      remove_separators );

                            Console.WriteLine ( processor.unite ( line ) );

                        }
                    }
                }
            }

            catch ( IOException i ) {
                // As in the other methods, the first exception ends the loop, and lines already
                // written stay on standard output.
                Error.handler ( i.ToString( ) );
                finished = ERROR_CODE;
            }

            catch ( Exception c ) {
                Error.handler ( c.ToString( ) );
                finished = ERROR_CODE;
            }

            return finished;
        }
    }
}
