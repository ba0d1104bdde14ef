/*
 * Reads and writes delimited text held as the byte Data of a File. FromFile and FromText decode
 * the bytes and parse them character by character into a Header line, Content lines and
 * CorruptedLines (lines whose cell count differs from the header). Next then walks Content and
 * converts cells into a model row. FromModel starts an empty file whose header comes from model
 * properties, and each AddLine appends to both Content and Data at once, while Build and SetHeader
 * regenerate Data from Header and Content as a whole. The Encoding and separator set at creation
 * govern both decoding and writing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.ServerInterfaces;
using Cysaria.Tasman.Api.Util;
using JetBrains.Annotations;

namespace Cysaria.Tasman.Api.DataModel;

public class CsvFile : File
{
    private const char LineFeed = '\n';
    private const char CarriageReturn = '\r';
    private const char Escape = '"';
    private const char DefaultSeperator = ';';
    /// <summary>
    /// Cursor for Next. It starts at -1 because Next increments before reading, so the first call
    /// reads Content[0].
    /// </summary>
    private int index = -1;
    /// <summary>
    /// Set only by FromModel and read by CreateHeader and AddLine(ModelDataRow).
    /// </summary>
    private Model? model;
    private string[] omittedProperties = [];
    private char seperator = DefaultSeperator;

    /// <summary>
    /// Guards AddLine(ModelDataRow), which needs the model and omitted names that only FromModel
    /// assigns.
    /// </summary>
    private bool useModelMode;

    /// <summary>
    /// Each read creates a new instance, so callers never share an object through this property.
    /// </summary>
    public static CsvFile Empty => new();
    /// <summary>
    /// Counts Content only. The header and any corrupted lines are not included.
    /// </summary>
    public int LinesCount => Content.Count;

    public bool EscapeValues { get; set; } = true;

    public Encoding Encoding { get; set; } = Encoding.UTF8;

    public CsvLine Header { get; } = new(false);
    public List<CsvLine> Content { get; } = [];
    /// <summary>
    /// Keyed by the one-based physical line number of a parsed line whose cell count did not match
    /// the header.
    /// </summary>
    public HashMap<int, CsvLine> CorruptedLines { get; } = new();

    private CsvFile()
    {
    }

    /// <summary>
    /// Reflects parsing only. Lines added later through AddLine are never compared with the header.
    /// </summary>
    public bool IsValid()
    {
        return CorruptedLines.Count == 0;
    }

    public static CsvFile FromModel([NotNull] ModelController modelController, Encoding encoding = null, char seperator = ';',
        bool omitHeader = false)
    {
        // Forwards with no omitted properties.
        return FromModel(modelController.Model, encoding, seperator, omitHeader);
    }

    public static CsvFile FromModel([NotNull] Model model, Encoding encoding = null, char seperator = ';',
        bool omitHeader = false, params string[] omittedProperties)
    {
        // Id stays Guid.Empty, so the result does not count as persisted. Fetched stays false
        // until CreateHeader or an added line writes into Data.
        CsvFile csv = Empty;
        csv.Name = model.Name;
        csv.Id = Guid.Empty;
        csv.Fetched = false;
        csv.LastEditor = string.Empty;
        csv.LastEdited = DateTime.Now;
        csv.useModelMode = true;

        encoding ??= Encoding.UTF8;
        csv.Encoding = encoding;
        csv.seperator = seperator;
        csv.model = model;
        csv.omittedProperties = omittedProperties;

        if (!omitHeader)
        {
            // The header is written into Data at once. With omitHeader both Header and Data stay
            // empty.
            csv.CreateHeader();
        }

        return csv;
    }

    /// <summary>
    /// Data is built again from the new header and Content, so a header set earlier is replaced.
    /// </summary>
    public void SetHeader(params string[] header)
    {
        Header.Clear();
        // Items are stored verbatim. Escaping happens only when a line is turned into text.
        Header.Items.AddRange(header);
        Build();
    }

    public void AddLine(params string[] cells)
    {
        CsvLine line = new CsvLine();
        line.Items.AddRange(cells);
        // The cell count is not compared with the header here. The escaped text of the line is
        // appended to the current Data.
        Content.Add(line);
        AddLineToData(line);
    }

    public bool Next(ModelController modelController, Func<string, Property, object> customConverter = null, params string[] omittedHeaders)
    {
        return Next(modelController.Row, customConverter, omittedHeaders);
    }

    public bool Next([NotNull] ModelDataRow row, Func<string, Property, object> customConverter = null, params string[] omittedHeaders)
    {
        // After the last line the index keeps growing, so later calls keep returning false. There
        // is no way to rewind.
        index++;
        if (index >= Content.Count)
        {
            return false;
        }

        CsvLine line = Content[index];

        int lineIndex = -1;

        // Columns are matched to row properties by header name, so a file parsed with omitHeader
        // has an empty Header and sets nothing on the row.
        foreach (string header in Header.Items)
        {
            // Incremented before any skip, so lineIndex stays aligned with the header's column
            // even when that column is omitted or unknown.
            lineIndex++;

            if (omittedHeaders.Contains(header))
            {
                continue;
            }

            Property p = row.Model.Properties.Find(x => x.Name == header);

            if (p == null)
            {
                // Columns with no property of that name in the row's model are ignored.
                continue;
            }

            if (customConverter == null)
            {
                // The conversion is chosen by the property's type through DataTypes.Processor. A
                // custom converter replaces it entirely.
                object value = DataTypes.Processor[p.Type].ConvertCsvValue(p, line[lineIndex]);
                row[header] = value;
            }
            else
            {
                row[header] = customConverter.Invoke(line[lineIndex], p);
            }
        }

        return true;
    }

    public void AddLine([NotNull] ModelController modelController)
    {
        AddLine(modelController.Row);
    }

    public void AddLine([NotNull] ModelDataRow row)
    {
        if (!useModelMode)
        {
            throw new Exception("Cannot add a line using a model controller, if FromModel() was not used.");
        }

        CsvLine line = new CsvLine();

        // Cells follow model.Properties order without the omitted names. CreateHeader uses the
        // same order, so each cell sits under its header column.
        foreach (Property p in model.Properties)
        {
            if (omittedProperties.Contains(p.Name))
            {
                continue;
            }

            line.Items.Add(DataTypes.Processor[p.Type].ToCsvFormat(p, row[p.Name]));
        }

        Content.Add(line);
        AddLineToData(line);
    }

    /// <summary>
    /// Call to convert the Content list back to the Data property. Is executed in ToFile() when there is no data yet.
    /// </summary>
    /// <param name="createHeader">
    /// If true it will include the header in the generated csv. Defaults to true.
    /// </param>
    public void Build(bool createHeader = true)
    {
        StringBuilder result = new StringBuilder();

        if (createHeader)
        {
            BuildHeader(result);
        }

        BuildContent(result);

        // Data is replaced rather than appended to, so lines already appended by AddLine are not
        // duplicated.
        Data = Encoding.GetBytes(result.ToString());
        LastEdited = DateTime.Now;
        Fetched = true;
    }

    #region FileInterpreter

    public static CsvFile FromFile([NotNull] File file, Encoding encoding = null, char seperator = DefaultSeperator,
        bool omitHeader = false)
    {
        // The source byte array is assigned, not copied, so both objects refer to the same array.
        CsvFile csv = new CsvFile
        {
            Name = file.Name, Id = file.Id, Data = file.Data, Fetched = file.Fetched, LastEditor = file.LastEditor,
            LastEdited = file.LastEdited
        };

        encoding ??= Encoding.UTF8;

        csv.Encoding = encoding;
        csv.seperator = seperator;
        // Parsing uses the separator and encoding just assigned, so they must be set before this
        // call.
        csv.ParseCsv(omitHeader);

        return csv;
    }

    public static CsvFile FromText([NotNull] string text, string name = "", Encoding encoding = null,
        char seperator = DefaultSeperator, bool omitHeader = false)
    {
        encoding ??= Encoding.UTF8;

        CsvFile csv = new CsvFile
        {
            Name = name,
            Id = Guid.Empty,
            Data = encoding.GetBytes(text),
            Fetched = true,
            LastEditor = string.Empty,
            LastEdited = DateTime.Now,
            Encoding = encoding,
            seperator = seperator
        };

        csv.ParseCsv(omitHeader);

        return csv;
    }

    public File ToFile()
    {
        // Data is rebuilt only when it is empty. Otherwise the current bytes, including lines
        // appended by AddLine, are returned unchanged.
        if (Data.Length == 0)
        {
            Build();
        }

        return new File
        {
            Name = Name, Id = Id, Fetched = Fetched, Data = Data, LastEditor = LastEditor, LastEdited = LastEdited
        };
    }

    #endregion

    #region Privates

    private void CreateHeader()
    {
        foreach (Property p in model.Properties)
        {
            if (omittedProperties.Contains(p.Name))
            {
                continue;
            }

            Header.Items.Add(p.Name);
        }

        // The header is prepended, so any text already in Data stays after it.
        AddHeaderToData();
    }

    private void AddLineToData(CsvLine line)
    {
        // Each call decodes all of Data, adds one line and re-encodes everything, so the cost
        // grows with the size of the file.
        string current = Encoding.GetString(Data);
        current += BuildCsvLine(line);
        Data = Encoding.GetBytes(current);
        LastEdited = DateTime.Now;
        Fetched = true;
    }

    private void AddHeaderToData()
    {
        string current = Encoding.GetString(Data);
        current = BuildCsvLine(Header) + current;
        Data = Encoding.GetBytes(current);
        LastEdited = DateTime.Now;
        Fetched = true;
    }

    private void BuildContent(StringBuilder result)
    {
        foreach (CsvLine line in Content)
        {
            result.Append(BuildCsvLine(line));
        }
    }

    private void BuildHeader(StringBuilder result)
    {
        result.Append(BuildCsvLine(Header));
    }

    private string BuildCsvLine(CsvLine csvLine)
    {
        List<string> doubleQuotedItems = new();

        foreach (string item in csvLine.Items)
        {
            string value = item;

            if (EscapeValues)
            {
                // Example: the cell say "hi" becomes say ""hi"", and because it contains a quote
                // it is wrapped as "say ""hi""". With EscapeValues false, cells are written as
                // they are.
                value = item.Replace("\"", "\"\"");

                if (value.Contains(LineFeed) || value.Contains(Escape) || value.Contains(seperator))
                {
                    value = "\"" + value + "\"";
                }
            }

            doubleQuotedItems.Add(value);
        }

        // Every line, the last one included, ends with CRLF.
        return string.Join(seperator, doubleQuotedItems) + "\r\n";
    }

    private void ParseCsv(bool omitHeader = false)
    {
        // Earlier Header and Content are discarded. CorruptedLines is not cleared here.
        Header.Clear();
        Content.Clear();

        // A UTF-8 byte-order mark is not part of the first header name.
        string text = Encoding.GetString(Data).TrimStart('\uFEFF');

        // Example trace: a;"b;c"\nx;y gives Header [a, b;c] and Content [[x, y]]. The quoted
        // separator stays inside the cell.
        int lineIndex = 0;
        int wordIndex = 0;
        bool withQuotes = false;
        // Starts with one empty cell so that AddCharacter(0, ...) has a target.
        CsvLine currentLine = new CsvLine(true);

        // go through all characters
        // start with assuming no csv escaping
        // check if we change into a mode due to a specific character.
        char current = LineFeed;
        // current begins as LineFeed, so empty text adds nothing after the loop. Text that ends in
        // a line feed likewise adds no empty trailing line.
        for (int i = 0; i < text.Length; i++)
        {
            current = text[i];

            // if not in escaping mode, set the current word and line
            if (!withQuotes)
            {
                // Carriage returns outside quotes are dropped, so CRLF and LF endings parse alike.
                // Inside quotes they are kept in the cell.
                if (current == CarriageReturn)
                {
                    continue;
                }

                // Only reached outside quotes. A separator inside a quoted cell is kept as text.
                if (current == seperator)
                {
                    currentLine.AddWord();
                    wordIndex++;
                    continue;
                }

                // A quote opens quoted mode only at the start of a cell. A quote anywhere else
                // falls through and is kept as a literal character.
                if (current == Escape && currentLine[wordIndex] == string.Empty)
                {
                    withQuotes = true;
                    continue;
                }

                if (current == LineFeed)
                {
                    // The first physical line becomes the header unless omitHeader is set. With
                    // omitHeader the header stays empty and every line is read.
                    if (lineIndex == 0 && !omitHeader)
                    {
                        Header.Items.AddRange(currentLine.Items);
                    }
                    else
                    {
                        // A line feed inside quotes never reaches here, so lineIndex counts line
                        // breaks outside quotes only.
                        AddLine(currentLine, lineIndex);
                    }

                    currentLine = new CsvLine(true);
                    lineIndex++;
                    wordIndex = 0;
                    continue;
                }
            }

            // check if we exit the quotes
            if (current == Escape & withQuotes)
            {
                // possible candidate
                if (HasNextCharacter(text, i))
                {
                    char next = text[i + 1];

                    // Two quotes in a row inside a quoted cell become one quote, and the second
                    // one is skipped.
                    if (next == Escape)
                    {
                        // convert double quote to quote
                        currentLine.AddCharacter(wordIndex, Escape);
                        i++;
                        continue;
                    }

                    // A closing quote must be followed by a separator, a line break or whitespace.
                    // Any other following character keeps quoted mode on, and the quote is kept as
                    // text.
                    if (next == seperator || next == CarriageReturn || next == LineFeed || char.IsWhiteSpace(next))
                    {
                        withQuotes = false;
                        continue;
                    }
                }
                else
                {
                    // A quote as the last character of the text closes the cell.
                    withQuotes = false;
                    continue;
                }
            }

            // add the current character to the current word.
            currentLine.AddCharacter(wordIndex, current);
        }

        // if there was no line feed at the end, add the last line, or the header if it is the
        // only line
        if (current != LineFeed)
        {
            if (lineIndex == 0 && !omitHeader)
            {
                Header.Items.AddRange(currentLine.Items);
            }
            else
            {
                AddLine(currentLine, lineIndex);
            }
        }
    }

    private void AddLine(CsvLine currentLine, int lineIndex)
    {
        // With an empty header (omitHeader) every line is accepted. Example: with a 3-cell header,
        // a 2-cell line at lineIndex 2 is stored as CorruptedLines[3].
        if (Header.Items.Count != 0 && currentLine.Items.Count != Header.Items.Count)
        {
            var rowIndex = lineIndex + 1;
            CorruptedLines.Add(rowIndex, currentLine);
        }
        else
        {
            Content.Add(currentLine);
        }
    }

    private bool HasNextCharacter(string text, in int i)
    {
        // True when i is not the last index of text.
        return text.Length > i + 1;
    }

    #endregion
}
