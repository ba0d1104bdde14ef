using System;
using System.IO;
using System.Text;

namespace Cysaria.Tasman.Api.FileTable;

/// <summary>
/// A high performance and very memory efficiently implementation for reading lines of a stream. It stores in a <see cref="BUFFER_LENGTH">1024 byte buffer</see> for repeative readings.
/// This implementation uses no StreamReader or in-memory TextReader.
/// <br/>
/// Please also note, that the underlying stream is closed when <see cref="Dispose"/> is called.
/// </summary>
public class PrinoniaStreamLineReader : IDisposable
{
    /// <summary>
    /// The length of the internal buffer.
    /// </summary>
    private const int BUFFER_LENGTH = 1024;

    private Stream stream;

    private int currentLine;

    /// <summary>
    /// Returns the starting byte position of the current line.
    /// </summary>
    public long CurrentPosition
    {
        get { return this.currentPosition; }
    }
    /// <summary>
    /// <see cref="CurrentPosition"/>
    /// </summary>
    private long currentPosition;

    private readonly byte[] buffer = new byte[BUFFER_LENGTH];
    private int read;
    private int index = 0;

    /// <summary>
    /// Returns the current line index (beginning at <code> 0 </code>).
    /// </summary>
    public int CurrentLine => this.currentLine;

    /// <summary>
    /// Initialize <see cref="PrinoniaStreamLineReader">LineReader</see> with <see cref="Encoding.ASCII">ASCII encoding</see>.
    /// </summary>
    /// <param name="stream">The stream of which the lines should be read</param>
    public PrinoniaStreamLineReader(Stream stream)
    {
        this.stream = stream;
    }
    public bool GoToLine(int goToLine)
    {
        return this.GetCount(goToLine, true) == goToLine;
    }
    /// <summary>
    /// Counts the lines of the stream and positions the reader at the given goToLine
    /// </summary>
    public int GetCount(int goToLine)
    {
        return this.GetCount(goToLine, false);
    }
    private int GetCount(int goToLine, bool stopWhenLine)
    {
        // Rewinds to the start on every call, so the stream must support Seek and Length. A
        // non-seekable stream throws NotSupportedException here.
        this.stream.Seek(0, SeekOrigin.Begin);
        this.currentPosition = 0;
        this.currentLine = 0;
        this.index = 0;
        this.read = 0;

        // Defaults to the end of the stream. If goToLine is never reached, the reader is left at
        // the end and the next ReadLine returns null.
        long pos = this.stream.Length;
        do
        {
            // The check runs before each ReadLine, so goToLine 0 matches at position 0 before any
            // byte is read.
            if (this.currentLine == goToLine)
            {
                pos = this.currentPosition;
                if (stopWhenLine)
                {
                    return this.currentLine;
                }
            }
        } while (this.ReadLine() != null);

        // After the loop, read is 0 because ReadLine returned null. The seek below therefore
        // starts the next ReadLine with a fresh buffer fill from pos.
        int count = this.currentLine;
        // CurrentLine is set to goToLine even when the stream has fewer lines. Compare the
        // returned count against goToLine, as GoToLine does.
        this.currentLine = goToLine;
        this.stream.Seek(pos, SeekOrigin.Begin);
        this.currentPosition = pos;

        return count;
    }


    /// <summary>
    /// Reads the next line in the stream.
    /// </summary>
    /// <returns>Return a <code> string </code>if there where more lines remaining, otherwise the method returns null.</returns>
    public string ReadLine()
    {
        bool found = false;

        StringBuilder result = new StringBuilder();

        while (!found)
        {
            if (this.read <= 0)
            {
                this.index = 0;

                this.read = this.stream.Read(this.buffer, 0, BUFFER_LENGTH);
                if (this.read == 0)
                {
                    // A last line with no trailing newline is still returned. A trailing newline
                    // at the very end yields no extra empty line, because null is returned
                    // instead.
                    if (result.Length > 0)
                    {
                        break;
                    }

                    return null;
                }
            }

            int count = this.index + this.read;
            while (this.index < count)
            {
                // Each byte maps to one char. ASCII text reads as expected, but a multi-byte UTF-8
                // sequence comes out as several separate chars.
                char character = (char)this.buffer[this.index];


                this.read--;
                this.index++;
                // Counts consumed bytes, so after a line is returned this is the start position of
                // the next line.
                this.currentPosition++;

                // A NUL byte ends a line just like '\n'. A '\r' ends it too, together with a '\n'
                // right after it, as a StreamReader ends its lines.
                if (character == 0 || character == '\n')
                {
                    found = true;
                    break;
                }

                if (character == '\r')
                {
                    if (this.read <= 0)
                    {
                        this.index = 0;
                        this.read = this.stream.Read(this.buffer, 0, BUFFER_LENGTH);
                    }

                    if (this.read > 0 && this.buffer[this.index] == '\n')
                    {
                        this.read--;
                        this.index++;
                        this.currentPosition++;
                    }

                    found = true;
                    break;
                }

                result.Append(character);
            }
        }

        this.currentLine++;

        return result.ToString();
    }
    public void Dispose()
    {
        if (this.stream != null)
        {
            // The field is nulled afterwards, so a second Dispose does nothing.
            this.stream.Close();
            this.stream.Dispose();
            this.stream = null;
        }
    }
}
