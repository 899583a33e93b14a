/*
 * Measures a text file by its bytes. A constructor reads the whole file into buffer and scans it
 * once for '\n', which gives the line count, the longest line and whether lines end in CR LF.
 * counting and reading(separator) then reread the file line by line through a StreamReader in the
 * given encoding. They replace buffer with each line's encoded bytes and count the separator bytes
 * in it. The results live in shared fields, so the whole-file scan must run before buffer is
 * reused for single lines, and fieldCount reports whichever line was scanned last.
 */
using System;
using System.IO;
using System.Text;

namespace Hanzen
{
	class Line
	{
		private const int LINE_COUNT_ERROR = -1;
		private const int BUFFER_SIZE_ERROR = -1;
		private const int NOT_FOUND = -1;
		private const int SEPARATOR_SIZE = 1;
		private const long FILE_ERROR = -1L;
		private const string EMPTY = "";

		/// <summary>
		/// Set by maximumSpan() only when a '\r' comes before the first '\n'; it makes each line
		/// end count as two bytes.
		/// </summary>
		private bool carriageReturn;
		private bool measure;
		private byte[] buffer;
		private Encoding encoded;

		private int bufferSize;
		private int field_count;
		private int lineCount;
		private int lineNumber = 1;
		private int maximum;
		private int newLineLength;
		private int point;
		private int maximumLineLength;
		/// <summary>
		/// Result of the last maximumSpan(separator, size): [0] is the longest span, [1] the
		/// separator count.
		/// </summary>
		private int[] fieldLengthCount = new int[2];
		private string fileName;

		public bool counting(int separator)
		{
			bool done = false;
			int secondCount;
			string lineContain = EMPTY;
			try {
				StreamReader sr = new StreamReader( fileName, encoded );
				lineContain = sr.ReadLine();
				if( lineContain == null ) {
					sr.Close();
					return false;
				}
				  // first line
				buffer = encoded.GetBytes( lineContain );
				// Spans are counted in bytes of the encoded line, over all of its bytes.
				fieldLengthCount = maximumSpan( separator, buffer.Length );
				// The first line's separator count is the reference; every later line with a
				// different count is echoed to the console.
				secondCount = fieldLengthCount[ 1 ];

				while( true ) {
					lineContain = sr.ReadLine();
					if( lineContain == null ) {
						break;
					}
					  // second line onwards
					buffer = encoded.GetBytes( lineContain );
					fieldLengthCount = maximumSpan( separator, buffer.Length );
					field_count = fieldLengthCount[ 1 ];
					if( field_count != secondCount ) {
						Console.WriteLine( lineContain );
					}
				}
				sr.Close();

			} catch( IOException e ) {
				Console.Error.WriteLine( fileName );
				Error.handler( e.ToString() );

			} catch( Exception e ) {
				Error.handler( e.ToString() );
			}

			return done;
		}

		public bool reading()
		{
			bool done = false;
			int lineCounter = 0;
			string lineContain = EMPTY;
			try {
				StreamReader sr = new StreamReader( fileName, encoded );
				while( true ) {
					lineContain = sr.ReadLine();
					if( lineContain == null ) {
						break;
					}
					lineCounter++;
					// point is 1-based. If the file has fewer lines, or point is below 1, the loop
					// runs to the end and lineContain is null, which WriteLine prints as an empty
					// line.
					if( lineCounter == point ) {
						done    = true;
						break;
					}
				}

				sr.Close();
				if( measure ) {
					Console.Write( fileName );
					Console.Write( ": " );
					// lineCount and the longest span come from the constructor's '\n' scan of the
					// whole file, not from this read.
					Console.Write( lineCount );
					if( lineCount == 1 ) {
						Console.WriteLine( " line" );
					} else {
						Console.WriteLine( " lines" );
					}
					Console.Write( "maximum LF-to-LF span of " );
					Console.Write( maximumLineLength );
					Console.Write( " bytes (line-" );
					Console.Write( lineNumber );
					Console.WriteLine( ")" );
				}
				Console.WriteLine( lineContain );
			} catch( IOException e ) {
				Console.Error.Write( "StreamReader() error: " );
				Console.Error.WriteLine( fileName );
				Error.handler( e.ToString() );

			} catch( Exception e ) {
				Error.handler( e.ToString() );
			}
			return done;
		}

		public bool reading(int separator)
		{
			bool done = false;
			int secondCount;
			int lineCounter = 0;
			string lineContain = EMPTY;
			try {
				StreamReader sr = new StreamReader( fileName, encoded );
				while( true ) {
					lineContain = sr.ReadLine();
					if( lineContain == null ) {
						break;
					}
					lineCounter++;
					if( lineCounter == point ) {
						done    = true;
						break;
					}
				}

				sr.Close();
				if( measure ) {
					Console.Write( fileName );
					Console.Write( ": " );
					Console.Write( lineCount );
					if( lineCount == 1 ) {
						Console.WriteLine( " line" );
					} else {
						Console.WriteLine( " lines" );
					}
					// lineContain is null here when point is past the end, and is measured as empty.
					buffer = encoded.GetBytes( lineContain ?? EMPTY );
					fieldLengthCount = maximumSpan( separator, buffer.Length );
					// The longest span includes its closing separator, so one byte is taken off:
					// for "a,bb,c" the spans are 2 and 3, giving 2, the width of bb.
					secondCount = fieldLengthCount[ 0 ] - SEPARATOR_SIZE;
					Console.Write( "maximum separator-to-separator span of " );
					Console.Write( secondCount );
					Console.Write( " bytes (line-" );
					Console.Write( point );
					Console.WriteLine( ")" );
				}
				Console.WriteLine( lineContain );
			} catch( IOException e ) {
				Console.Error.WriteLine( fileName );
				Error.handler( e.ToString() );

			} catch( Exception e ) {
				Error.handler( e.ToString() );
			}
			return done;
		}

		public int checkBufferSize(bool stop)
		{
			int size            = BUFFER_SIZE_ERROR;
			// A negative size means fileSize failed; with stop set, that becomes an exception for
			// the caller.
			if( bufferSize >= 0 ) {
				size            = bufferSize;
			} else if( stop ) {
				string bad      = string.Format( "checkBufferSize() error: {0:D}", bufferSize );
				throw new Exception( bad );
			}
			return size;
		}

		public int checkLineCount(bool stop)
		{
			int count           = LINE_COUNT_ERROR;
			// Only maximumSpan() assigns lineCount, always zero or more, and an unreadable file
			// leaves it at 0, so checkBufferSize is the check that catches that case.
			if( lineCount >= 0 ) {
				count           = lineCount;
			} else if( stop ) {
				string bad      = string.Format( "checkLineCount() error: {0:D}", lineCount );
				throw new Exception( bad );
			}
			return count;
		}

		public int fieldCount()
		{
			return fieldLengthCount[ 1 ];
		}

		/// <summary>
		/// Scans the whole buffer for '\n' and returns the longest span including its line end,
		/// also setting lineCount, lineNumber and carriageReturn. The first loop stops at the first
		/// '\n'. The second loop measures each later span as the distance between consecutive '\n'
		/// bytes and keeps the earlier line on a tie. Bytes after the last '\n' are never counted,
		/// and a file with no '\n' gives 0.
		/// </summary>
		public int maximumSpan()
		{
			int b, spanSize;
			int recordCount     = 0;
			int point           = 0;
			int spanLast, maximumSpanSize;
			maximumSpanSize = 0;
			spanLast = NOT_FOUND;
			carriageReturn = false;
			newLineLength  = SEPARATOR_SIZE;
			for( point = 0; point < bufferSize && spanLast == NOT_FOUND; point++ ) {
				b = buffer[ point ];

				switch( b ) {
				case '\n':
					recordCount++;
					if( carriageReturn ){
						// Either way the first span is point + 1 bytes: for "ab\r\n" the '\n' is
						// at 3 and 3 - 1 + 2 = 4; for "ab\n" it is 2 + 1 = 3.
						maximumSpanSize = point - SEPARATOR_SIZE + newLineLength;
					} else {
						maximumSpanSize = point + newLineLength; // bytes that contain '\n' at term
					}
					lineNumber  = recordCount;
					spanLast    = point;
					break;
				case '\r':
					carriageReturn = true;
					newLineLength  = 2;
					break;
				default:
					break;
				}
			}

            for( ; point < bufferSize; point++ ) { // second line onwards
				b = buffer[ point ];
				switch( b ) {
				case '\n':
					recordCount++;
					spanSize    = point - spanLast;
					if( spanSize > maximumSpanSize ) {
						maximumSpanSize = spanSize;
						lineNumber  = recordCount;
					}
					spanLast    = point;
					break;
				default:
					break;
				}
			}

			lineCount           = recordCount;
			return maximumSpanSize;
		}

		/// <summary>
		/// Counts separator bytes in buffer up to size and returns {longest span, count}. The first
		/// span runs from the start through the first separator, and later ones run between
		/// consecutive separators. Anything after the last separator is not measured, so "a,bb,c"
		/// gives {3, 2}. A separator value above 255 can never equal a byte.
		/// </summary>
		public int[] maximumSpan(int separator, int size)
		{
			int point, spanSize;
			int recordCount     = 0;
			int spanLast        = NOT_FOUND;
			int spanMaximum     = 0;
			int searchNext      = size;
			int[] spanLength    = new int[ 2 ];

			for( point = 0; point < size; point++ ) {
				if( buffer[ point ] == separator ) {
					recordCount++;
					spanMaximum = point + SEPARATOR_SIZE;
					spanLast    = point;
					searchNext  = spanLast + SEPARATOR_SIZE;
					break;
				}
			}

			for( point = searchNext; point < size; point++ ) { // second line onwards
				if( buffer[ point ] == separator ) {
					recordCount++;
					spanSize    = point - spanLast;
					if( spanSize > spanMaximum ) {
						spanMaximum = spanSize;
					}
					spanLast    = point;
				}
			}

			spanLength[ 0 ] = spanMaximum;
			spanLength[ 1 ] = recordCount;
			return spanLength;
		}

		public int maximumLineSize()
		{
			return maximumLineLength;
		}

		public Line(Encoding e, string f)
		{
			encoded         = e;
			fileName        = f;
			measure         = false;
			point           = 1;
			bufferSize      = (int)fileSize();
			if( bufferSize >= 0 ) {
				buffer      = new byte[ bufferSize ];
				Stream s        = File.OpenRead( fileName );
				s.Read( buffer, 0, bufferSize );
				maximum         = maximumSpan();
				newLineLength   = carriageReturn ? 2 : SEPARATOR_SIZE;
				maximumLineLength   = maximum - newLineLength;
				s.Close();
			}
		}

		public Line(Encoding e, string f,int p,bool m)
		{
			encoded         = e;
			fileName        = f;
			measure         = m;
			point           = p;
			bufferSize      = (int)fileSize();
			if( bufferSize >= 0 ) {
				buffer      = new byte[ bufferSize ];
				Stream s        = File.OpenRead( fileName );
				s.Read( buffer, 0, bufferSize );
				maximum         = maximumSpan();
				newLineLength   = carriageReturn ? 2 : SEPARATOR_SIZE;
				maximumLineLength   = maximum - newLineLength;
				s.Close();
			}
		}

		public long fileSize()
		{
			long size         = FILE_ERROR;
			try {
				FileStream s      = new FileStream( fileName, FileMode.Open, FileAccess.Read );
				size              = s.Length;
				s.Close();
			} catch( IOException e ) {
				Console.Error.Write( "FileStream() error: " );
				Console.Error.WriteLine( fileName );
				Error.handler( e.ToString() );

			} catch( Exception e ) {
				Error.handler( e.ToString() );
			}
			return size;
		}
	}
}
