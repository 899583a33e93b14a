/*
 * Loads a whole file into a byte buffer, measures its lines by line-feed bytes, and then rereads
 * the file as text to print one chosen line or to compare separator counts. Each constructor reads
 * the bytes once, and maximumSpan() fills lineCount, lineNumber, carriageReturn and
 * maximumLineLength. reading() and reading(int) print the chosen line with statistics, and
 * counting(int) prints the lines whose separator count differs from the first line's. reading(int)
 * and counting(int) replace buffer with one line's bytes.
 */
using System;
using System.IO;
using System.Text;

namespace Narfi {

  //
  // Line.cs - line counting and reading
  //
  //   2018/07/30: Consider line-feed as ending of line.
  //

  class Line {
    const int BUFFER_SIZE_ERROR = -1;
    const int LINE_COUNT_ERROR = -1;
    const int NOT_FOUND = -1;
    const int SEPARATOR_SIZE = 1;
    const long FILE_ERROR = -1;
    const string EMPTY = "";

    /// <summary>
    /// Set only when a carriage return comes before the first line feed. It decides whether one or
    /// two bytes of each span are the line ending.
    /// </summary>
    bool carriageReturn;
    bool measure;
    byte[] buffer;
    Encoding encoded;
    int bufferSize;
    int field_count;
    int lineCount;
    /// <summary>
    /// One-based number of the longest line. It stays 1 when the file has no line feed.
    /// </summary>
    int lineNumber = 1;
    int maximum;
    int newLineLength;
    int point;
    int maximumLineLength;
    string fileName;
    /// <summary>
    /// Holds the longest separator span and the separator count from the last maximumSpan(int, int)
    /// call. Both are 0 until that call.
    /// </summary>
    int[] fieldLengthCount = new int [2];

    //
    // Check how many characters are on each line.
    //

    public bool counting(int separator) {
      bool flag = false;
      int lineCheck;
      string line = EMPTY;

      try {
        StreamReader sr = new StreamReader(fileName, encoded);
        line = sr.ReadLine();

        // An empty file has no reference line, so nothing is compared.
        if (line == null) {
          sr.Close();
          return false;
        }
        // The first line sets the expected separator count, and each later line is compared with
        // it.
        buffer = encoded.GetBytes(line);
        fieldLengthCount = maximumSpan(separator, buffer.Length);
        lineCheck = fieldLengthCount [1];

        do {
          line = sr.ReadLine();
          if (line == null) {
            break;
          }
          buffer = encoded.GetBytes(line);
          fieldLengthCount = maximumSpan(separator, buffer.Length);
          field_count = fieldLengthCount [1];

          // With separator ',', a first line a,b,c gives 2. A later line a,b gives 1, so it is
          // echoed to standard output.
          if (field_count != lineCheck) {
            Console.WriteLine(line);
          }
        } while (true);

        sr.Close();
      }
      catch(IOException e) {
        Console.Error.WriteLine(fileName);
        Error.handler(e.ToString());
      }
      catch(Exception e) {
        Error.handler(e.ToString());
      }

      // flag is never changed, so the result is false on every path. Mismatches show only as
      // printed lines.
      return flag;
    }

    //
    // Read line.
    //

    public bool reading() {
      bool flag = false;
      int scanner = 0;
      string line = EMPTY;

      try {
        StreamReader sr = new StreamReader(fileName, encoded);

        do {
          line = sr.ReadLine();
          if (line == null) {
            break;
          }
          scanner++;
        } while (scanner != point);

        // If the file ends first, line is null and flag stays false. WriteLine(null) below then
        // prints an empty line.
        if (line != null) {
          flag = true;
        }
        sr.Close();

        if (measure) {
          Console.Write(fileName);
          Console.Write(": ");
          Console.Write(lineCount);
          // The singular goes with the line count printed before it.
          if (lineCount == 1) {
            Console.WriteLine(" line");
          }
          else {
            Console.WriteLine(" lines");
          }
          Console.Write("maximum LF-to-LF span of ");
          Console.Write(maximumLineLength);
          Console.Write(" bytes (line-");
          Console.Write(lineNumber);
          Console.WriteLine(")");
        }

        Console.WriteLine(line);
      }
      catch(IOException e) {
        Console.Error.Write("StreamReader() error: ");
        Console.Error.WriteLine(fileName);
        Error.handler(e.ToString());
      }
      catch(Exception e) {
        Error.handler(e.ToString());
      }

      return flag;
    }

    //
    // Read field-of-line.
    //

    public bool reading(int separator) {
      bool flag = false;
      int length;
      int scanner = 0;
      string line = EMPTY;

      try {
        StreamReader sr = new StreamReader(fileName, encoded);

        do {
          line = sr.ReadLine();
          if (line == null) {
            break;
          }
          scanner++;
        } while (scanner != point);

        if (line != null) {
          flag = true;
        }
        sr.Close();

        if (measure) {
          Console.Write(fileName);
          Console.Write(": ");
          Console.Write(lineCount);
          if (lineCount == 1) {
            Console.WriteLine(" line");
          }
          else {
            Console.WriteLine(" lines");
          }
          // line is null when point is past the end, and is measured as empty.
          buffer = encoded.GetBytes(line ?? EMPTY);
          fieldLengthCount = maximumSpan(separator, buffer.Length);
          // The span includes one separator byte, which is removed. For ab,c,d the longest span is
          // 3, which prints as 2; with no separator, -1 is printed.
          length = fieldLengthCount [0] - SEPARATOR_SIZE;
          Console.Write("maximum separator-to-separator span of ");
          Console.Write(length);
          Console.Write(" bytes (line-");
          // Unlike reading(), this prints point, the line that was measured.
          Console.Write(point);
          Console.WriteLine(")");
        }

        Console.WriteLine(line);
      }
      catch(IOException e) {
        Console.Error.WriteLine(fileName);
        Error.handler(e.ToString());
      }
      catch(Exception e) {
        Error.handler(e.ToString());
      }

      return flag;
    }

    //
    // Check buffer size.
    //

    public int checkBufferSize(bool stop) {
      int size = BUFFER_SIZE_ERROR;

      // bufferSize is negative only when fileSize() failed. With stop false, the caller gets -1
      // instead of an exception.
      if (bufferSize >= 0) {
        size = bufferSize;
      }
      else {
        if (stop) {
          string s = string.Format("checkBufferSize() error: {0:D}",
            bufferSize);
          throw new Exception(s);
        }
      }

      return size;
    }

    //
    // Return the number of lines.
    //

    public int checkLineCount(bool stop) {
      int count = LINE_COUNT_ERROR;

      if (lineCount >= 0) {
        count = lineCount;
      }
      else {
        if (stop) {
          string s = string.Format("checkLineCount() error: {0:D}",
            lineCount);
          throw new Exception(s);
        }
      }

      return count;
    }

    //
    // Return field count.
    //

    public int fieldCount() {
      // After counting(), this is the last line's count, not the first line's.
      return fieldLengthCount [1];
    }

    //
    // Evaluate the maximum interval between line-feeds.
    //

    public int maximumSpan() {
      // The first loop runs up to the first line feed, measuring from the buffer start and
      // watching for a carriage return. The second loop measures from each previous line feed. For
      // ab\ncde\n the spans are 3 and then 6 - 2 = 4, so the method returns 4 and sets lineNumber
      // to 2 and lineCount to 2.
      int count = 0;
      int current;
      int span;
      int spanMaximum = 0;
      int spanLast = NOT_FOUND;

      carriageReturn = false;
      newLineLength = SEPARATOR_SIZE;
      current = 0;

      while (current < bufferSize) {
        if (spanLast != NOT_FOUND) {
          break;
        }
        int b = buffer[current];
        switch(b) {
        case '\n': {
          count = count + 1;
          if (carriageReturn) {
            // With CRLF, ab\r\n counts 3 - 1 + 2 = 4 bytes. Without it, ab\n counts 2 + 1 = 3.
            spanMaximum = current - SEPARATOR_SIZE + newLineLength;
          }
          else {
            spanMaximum = current + newLineLength;
          }
          lineNumber = count;
          spanLast = current;
          break;
        }
        case '\r': {
          carriageReturn = true;
          newLineLength = 2;
          break;
        }
        }
        current++;
      }

      while (current < bufferSize) {
        int c = buffer[current];
        if (c == '\n') {
          count = count + 1;
          // A span runs from the byte after the previous line feed through this one, so it
          // includes the ending. A tie keeps the earlier line. A last line without a line feed is
          // neither measured nor counted.
          span = current - spanLast;
          if (span > spanMaximum) {
            spanMaximum = span;
            lineNumber = count;
          }
          spanLast = current;
        }
        current++;
      }

      lineCount = count;
      return spanMaximum;
    }

    /// <summary>
    /// Measures the first size bytes of buffer in the same way, with a one-byte separator in place
    /// of the line feed. For ab,c,def the spans are 3 and 2 with a count of 2, giving [3, 2]; bytes
    /// after the last separator are not measured.
    /// </summary>
    public int[] maximumSpan(int separator, int size) {
      int count = 0;
      int current;
      int span;
      int spanMaximum = 0;
      int spanLast = NOT_FOUND;
      int[] spanLength = new int [2];

      for (current = 0; current < size; current++) {
        int c = buffer[current];
        if (c == separator) {
          count = count + 1;
          spanMaximum = current + SEPARATOR_SIZE;
          spanLast = current;
          // break skips the for increment, so current is moved past the separator here.
          current = spanLast + SEPARATOR_SIZE;
          break;
        }
      }

      while (current < size) {
        int c = buffer[current];
        if (c == separator) {
          count = count + 1;
          span = current - spanLast;
          if (span > spanMaximum) {
            spanMaximum = span;
          }
          spanLast = current;
        }
        current++;
      }

      spanLength [0] = spanMaximum;
      spanLength [1] = count;
      return spanLength;
    }

    //
    // Return the number of bytes forming the longest line.
    //

    public int maximumLineSize() {
      // This is -1 when the file has no line feed (0 minus 1) and 0 when the file could not be
      // sized.
      return maximumLineLength;
    }

    //
    // Arguments.
    // e - character coding
    // f - file name
    // p - line-number to read
    // m - false means no message
    //

    public Line(Encoding e, string f) {
      encoded = e;
      fileName = f;
      measure = false;
      point = 1;
      // A failed fileSize() gives -1, which skips loading and measuring.
      bufferSize = (int) fileSize();
      if (bufferSize >= 0) {
        buffer = new byte[bufferSize];
        Stream fs = File.OpenRead(fileName);
        fs.Read(buffer, 0, bufferSize);
        maximum = maximumSpan();
        // maximum includes the line ending, so its one or two bytes are subtracted to get the
        // length of the longest line's content.
        newLineLength = carriageReturn ? 2 : SEPARATOR_SIZE;
        maximumLineLength = maximum - newLineLength;
        fs.Close();       // Close the file because of multiple calculation.
      }
    }

    public Line(Encoding e, string f, int p, bool m) {
      encoded = e;
      fileName = f;
      measure = m;
      point = p;
      bufferSize = (int) fileSize();
      if (bufferSize >= 0) {
        buffer = new byte[bufferSize];
        Stream fs = File.OpenRead(fileName);
        fs.Read(buffer, 0, bufferSize);
        maximum = maximumSpan();
        newLineLength = carriageReturn ? 2 : SEPARATOR_SIZE;
        maximumLineLength = maximum - newLineLength;
        fs.Close();       // Close the file because of multiple calculation.
      }
    }

    //
    // Return size of file.
    //

    public long fileSize() {
      // Opens the file only to read its length. On failure it reports the error and returns -1,
      // which the constructors check before they allocate buffer.
      long size = FILE_ERROR;

      try {
        FileStream fs = new FileStream(fileName, FileMode.Open,
          FileAccess.Read);
        size = fs.Length;
        fs.Close();
      }
      catch(IOException e) {
        Console.Error.Write("FileStream() error: ");
        Console.Error.WriteLine(fileName);
        Error.handler(e.ToString());
      }
      catch(Exception e) {
        Error.handler(e.ToString());
      }

      return size;
    }
  }
}
