/*
 * Tests the file API through one handle object per test and a fresh temporary folder: the Write
 * helper prepares input files, the calls under test return integer codes (0 for success), and the
 * assertions check those codes, the returned values and the files left on disk. The handle keeps
 * state between calls, so a read depends on a preceding open, and each test closes before the
 * handle is reused; ReadLines closes for its caller. Dispose cleans up the handle and then deletes
 * the folder recursively.
 */
using System.Text;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Exceptions;
using Cysaria.Tasman.Api.FileTable;
using Directory = System.IO.Directory;
using IOFile = System.IO.File;
using MemoryStream = System.IO.MemoryStream;
using Path = System.IO.Path;

namespace Tests;

public class FileTests : IDisposable
{
    private const int Utf8 = (int)PrinoniaEncoding.Utf8Encoding;
    private const int Text = (int)PrinoniaTextMode.Text;
    private const int Binary = (int)PrinoniaTextMode.Binary;
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;
    private readonly PrinoniaFile file = new();

    public void Dispose()
    {
        file.PrinoniaFileCleanup();
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// When a time is given it is set after writing, because writing stamps the file with the
    /// current time.
    /// </summary>
    private string Write(string name, byte[] data, DateTime? lastWrite = null)
    {
        var path = Path.Combine(folder, name);
        IOFile.WriteAllBytes(path, data);
        if (lastWrite != null) IOFile.SetLastWriteTime(path, lastWrite.Value);
        return path;
    }

    private List<string> Read(string path, int encoding, int textMode, int count)
    {
        Assert.Equal(0, file.PrinoniaFileOpen(path, (int)PrinoniaFileMode.Open, (int)PrinoniaFileAccess.Read, encoding, textMode));
        var parts = new List<string>();
        string value = null;
        // The loop below stops on a nonzero code or on a read of zero units, which marks the end
        // of the file; passing index 0 on every read still yields successive parts.
        var read = 0;
        while (file.PrinoniaFileRead(0, count, ref value, ref read) == 0 && read > 0) parts.Add(value);
        file.PrinoniaFileClose();
        return parts;
    }

    [Fact]
    public void FileTableListsByPathKindNameAndDate()
    {
        Write("Report.txt", [1], new DateTime(2024, 6, 1, 10, 0, 0));
        Write("notes.md", [1], new DateTime(2024, 6, 3));
        Directory.CreateDirectory(Path.Combine(folder, "sub"));
        var table = new FileTable();
        Assert.Throws<MissingFileTablePathFilterException>(() => table.Find());

        table.SetFilter(FileTableFilterType.Path, folder);
        // IsFile drops the sub folder, and IgnoreCase lets report match Report.txt.
        table.SetFilter(FileTableFilterType.IsFile, true);
        table.SetFilter(FileTableFilterType.Name, "report", FileTableFilterOption.IgnoreCase);
        Assert.Equal(1, table.Find());
        Assert.Equal("Report.txt", table.EntryName);

        // No file name contains the word nothing, so the count is 0, even though the later file
        // would pass the date filter.
        table.SetFilter(FileTableFilterType.Name, "nothing");
        table.SetFilter(FileTableFilterType.LastEditAfter, new DateTime(2024, 6, 2));
        Assert.Equal(0, table.Find());
    }

    [Fact]
    public void NameFilterMatchingNothingListsNothing()
    {
        Write("a.txt", [1]);
        var table = new FileTable();
        table.SetFilter(FileTableFilterType.Path, folder);
        table.SetFilter(FileTableFilterType.IsFile, true);
        table.SetFilter(FileTableFilterType.Name, "zzz");
        Assert.Equal(0, table.Find());
    }

    [Fact]
    public void DateOnlyComparesDays()
    {
        Write("a.txt", [1], new DateTime(2024, 6, 1, 10, 0, 0));
        var table = new FileTable();
        table.SetFilter(FileTableFilterType.Path, folder);
        table.SetFilter(FileTableFilterType.IsFile, true);
        // The file was written at 10:00 and the limit is 12:00 on the same day; DateOnly compares
        // days only, and a day is not before itself, so nothing matches.
        table.SetFilter(FileTableFilterType.LastEditBefore, new DateTime(2024, 6, 1, 12, 0, 0), FileTableFilterOption.DateOnly);
        Assert.Equal(0, table.Find());
    }

    [Fact]
    public void WrongFilterTypeNamesExpectedAndReceived()
    {
        var error = Assert.Throws<FileTableFilterContentTypeException>(() => new FileTable().SetFilter(FileTableFilterType.Path, 5));
        Assert.Contains("Expected: String, Got: Int32", error.Message);
    }

    [Fact]
    public void ErrorsKeepTheirNumbersAfterCleanup()
    {
        file.PrinoniaFileInit();
        file.PrinoniaFileCleanup();
        // After cleanup the calls return error codes instead of throwing: 80200 for a write and
        // 80102 for a table entry.
        Assert.Equal(80200, file.PrinoniaFileWrite("x"));

        using var table = new PrinoniaFileTable();
        table.PrinoniaFileTableInit();
        table.PrinoniaFileTableCleanup();
        string path = "", name = "", access = "";
        int isFile = 0, size = 0;
        Assert.Equal(80102, table.PrinoniaFileTableTableEntry(1, ref path, ref isFile, ref name, ref size, ref access));
    }

    [Fact]
    public void DirectoryTablesListEntriesInADateRange()
    {
        Write("a.txt", [1, 2], new DateTime(2024, 6, 1, 12, 0, 0));
        Write("b.txt", [1], new DateTime(2024, 6, 5));
        var count = 0;
        // A four-digit date and a date with month 13 both return 80897; accepted dates have eight
        // digits for year, month and day.
        Assert.Equal(80897, file.PrinoniaFillFileTableV2(folder, "2024", "", 0, ref count));
        Assert.Equal(80897, file.PrinoniaFillFileTableV2(folder, "", "20241340", 0, ref count));
        // Using the same day as both limits takes in the whole day, so a.txt, written at noon, is
        // counted.
        Assert.Equal(0, file.PrinoniaFillFileTableV2(folder, "20240601", "20240601", 0, ref count));
        Assert.Equal(1, count);
        // A second fill appends to the table: entry 2 is b.txt, and entry 3, past the end, returns
        // 80129, the same code a missing folder gives below.
        Assert.Equal(0, file.PrinoniaFillFileTableV2(folder, "20240605", "20240605", 0, ref count));
        string path = "", name = "", access = "";
        int isFile = 0, size = 0;
        Assert.Equal(0, file.PrinoniaGetFileTableEntry(2, ref path, ref isFile, ref name, ref size, ref access));
        Assert.Equal("b.txt", name);
        Assert.Equal(80129, file.PrinoniaGetFileTableEntry(3, ref path, ref isFile, ref name, ref size, ref access));

        using var table = new PrinoniaFileTable();
        Assert.Equal(80129, table.PrinoniaFileTableTable(Path.Combine(folder, "missing"), 0, ref count));
        Assert.Equal(0, table.PrinoniaFileTableTable(folder, 0, ref count));
        // Two fills of the same folder list each file twice, so count ends at 4.
        Assert.Equal(0, table.PrinoniaFileTableTable(folder, 0, ref count));
        var entries = new List<(string, int, int)>();
        for (var no = 1; no <= count; no++)
        {
            Assert.Equal(0, table.PrinoniaFileTableTableEntry(no, ref path, ref isFile, ref name, ref size, ref access));
            entries.Add((name, isFile, size));
        }

        // Each tuple holds the name, the file flag and the size in bytes; Order makes the check
        // independent of listing order.
        Assert.Equal([("a.txt", 1, 2), ("a.txt", 1, 2), ("b.txt", 1, 1), ("b.txt", 1, 1)], entries.Order());
        Assert.Equal(80129, table.PrinoniaFileTableTableEntry(count + 1, ref path, ref isFile, ref name, ref size, ref access));
    }

    [Fact]
    public void ReadsTakeTheCountFromTheIndex()
    {
        var path = Write("digits.txt", Encoding.ASCII.GetBytes("0123456789"));
        Assert.Equal(0, file.PrinoniaFileOpen(path, (int)PrinoniaFileMode.Open, (int)PrinoniaFileAccess.Read, Utf8, Binary));
        string value = null;
        var read = 0;
        // Binary reads return dashed hex pairs. The 3 bytes from offset 4 are the digits 4, 5 and
        // 6, hence 34-35-36. At offset 8 only two bytes remain, so the count of 8 is cut to 2.
        Assert.Equal(0, file.PrinoniaFileRead(4, 3, ref value, ref read));
        Assert.Equal("34-35-36", value);
        Assert.Equal(0, file.PrinoniaFileRead(8, 8, ref value, ref read));
        Assert.Equal(("38-39", 2), (value, read));
        file.PrinoniaFileClose();
    }

    [Fact]
    public void TextReadsMoveByBytes()
    {
        var path = Write("text.txt", [.. Encoding.UTF8.GetPreamble(), .. Encoding.UTF8.GetBytes("Zeile eins äöü")]);
        // The byte-order mark is skipped, and counts are in characters: the last part is four
        // characters but seven UTF-8 bytes.
        Assert.Equal(["Zeile", " eins", " äöü"], Read(path, Utf8, Text, 5));

        file.PrinoniaMemStrmCreate("ab äö cd", Utf8, Text);
        file.PrinoniaMemStrmSeek(0, (int)PrinoniaSeekOrgin.Begin);
        string value = null;
        var read = 0;
        file.PrinoniaMemStrmRead(0, 4, ref value, ref read);
        // The second read of four characters continues after the two-byte ä, so it returns the
        // rest.
        file.PrinoniaMemStrmRead(0, 4, ref value, ref read);
        Assert.Equal("ö cd", value);
    }

    private List<string> ReadLines(int count)
    {
        var lines = new List<string>();
        string value = null;
        var read = 0;
        for (var i = 0; i < count && file.PrinoniaFileReadLine(ref value, ref read) == 0; i++) lines.Add(value);
        file.PrinoniaFileClose();
        return lines;
    }

    [Fact]
    public void WideLinesAreReadWhole()
    {
        // The text is UTF-16 without a byte-order mark and is read as the Unicode encoding given
        // at open; CR LF ends the first line and is not returned.
        var path = Write("wide.txt", Encoding.Unicode.GetBytes("eins\r\nzwei"));
        Assert.Equal(0, file.PrinoniaFileOpen(path, (int)PrinoniaFileMode.Open, (int)PrinoniaFileAccess.Read, (int)PrinoniaEncoding.UnicodeEncoding, Text));
        Assert.Equal(["eins", "zwei"], ReadLines(2));
    }

    [Fact]
    public void TextFilesAreWrittenAndReadInUtf8AndCodePage1252()
    {
        foreach (var encoding in new[] { Utf8, (int)PrinoniaEncoding.AnsiEncoding })
        {
            var path = Path.Combine(folder, $"lines{encoding}.txt");
            Assert.Equal(0, file.PrinoniaFileOpen(path, (int)PrinoniaFileMode.Create, (int)PrinoniaFileAccess.Write, encoding, Text));
            file.PrinoniaFileWriteLine("Größe");
            file.PrinoniaFileWriteLine("zwei");
            file.PrinoniaFileClose();

            Assert.Equal(0, file.PrinoniaFileOpen(path, (int)PrinoniaFileMode.Open, (int)PrinoniaFileAccess.Read, encoding, Text));
            Assert.Equal(["Größe", "zwei"], ReadLines(2));
        }

        // Each file name carries the encoding's integer value. Byte 2 of lines99.txt, the ö, is
        // 0xF6, a byte UTF-8 never produces, so that file was written in a one-byte code page.
        Assert.Equal(0xF6, IOFile.ReadAllBytes(Path.Combine(folder, "lines99.txt"))[2]);
    }

    [Fact]
    public void MemoryBufferGrowsAtTheEndAndIsWrittenInAnotherEncoding()
    {
        Assert.Equal(0, file.PrinoniaMemStrmCreate("Hallo", Utf8, Text));
        Assert.Equal(0, file.PrinoniaMemStrmWrite("XY"));
        // Writes append, so the buffer holds HalloXY followed by the ä line.
        Assert.Equal(0, file.PrinoniaMemStrmWriteLine("ä"));
        var ascii = Path.Combine(folder, "ascii.txt");
        var latin = Path.Combine(folder, "latin.txt");
        Assert.Equal(0, file.PrinoniaMemStrmWriteToFileV2(ascii, (int)PrinoniaEncoding.Ascii7BitEncoding, true));
        Assert.Equal(0, file.PrinoniaMemStrmWriteToFileV2(latin, (int)PrinoniaEncoding.Iso885915Encoding, true));
        // ASCII cannot hold ä and writes ?. ISO 8859-15 stores ä as 0xE4 at offset 7, right after
        // the seven characters of HalloXY.
        Assert.StartsWith("HalloXY?", IOFile.ReadAllText(ascii));
        Assert.Equal(0xE4, IOFile.ReadAllBytes(latin)[7]);

        string converted = null;
        Assert.Equal(0, file.PrinoniaEncodeString(Utf8, "äb", (int)PrinoniaEncoding.Ascii7BitEncoding, ref converted));
        Assert.Equal("?b", converted);
    }

    [Fact]
    public void FileAndFolderHelpersWork()
    {
        var sub = Path.Combine(folder, "sub");
        Assert.Equal(0, file.PrinoniaCreateFolderIfNotExists(sub));
        Assert.Equal(0, file.PrinoniaFolderExists(sub));
        var source = Write("a.txt", [7]);
        var copy = Path.Combine(sub, "b.txt");
        var moved = Path.Combine(sub, "c.txt");
        Assert.Equal(0, file.PrinoniaCopyFile(source, copy, 0));
        Assert.Equal(0, file.PrinoniaMoveFile(copy, moved));
        // The existence checks return 0 for a present file and nonzero otherwise.
        Assert.NotEqual(0, file.PrinoniaFileExists(copy));
        Assert.Equal(0, file.PrinoniaFileExists(moved));
        Assert.Equal(0, file.PrinoniaDeleteFile(moved));
        Assert.NotEqual(0, file.PrinoniaFileExists(moved));

        string temp = null;
        Assert.Equal(0, file.PrinoniaFileCreateTempFile("tmp", Utf8, Text, ref temp));
        // The temp file is opened on the handle, so it is closed before the test deletes it.
        file.PrinoniaFileClose();
        Assert.True(IOFile.Exists(temp));
        IOFile.Delete(temp);
    }

    [Fact]
    public void TextIsReplacedAcrossChunks()
    {
        var target = Path.Combine(folder, "out.txt");
        // Each case places a match where a chunk boundary can fall. The first match starts right
        // at the chunk size of 10. In the second case matches cross the boundaries at 4 and 8. In
        // the third the match is ö, two bytes in UTF-8, read in chunks of 3.
        foreach (var (text, old, replacement, chunk, expected) in new[]
                 {
                     ("0123456789abc", "abc", "X", 10, "0123456789X"),
                     ("abcabcabcabcabc", "abc", "1", 4, "11111"),
                     ("Größe und Größe", "ö", "oe", 3, "Groeße und Groeße")
                 })
        {
            var source = Write("in.txt", Encoding.UTF8.GetBytes(text));
            Assert.Equal(0, file.PrinoniaReplaceTextInFile(source, target, old, replacement, chunk));
            Assert.Equal(expected, IOFile.ReadAllText(target));
        }
    }

    [Fact]
    public void LineReaderCountsLinesAndBytes()
    {
        using var reader = new PrinoniaStreamLineReader(new MemoryStream(Encoding.ASCII.GetBytes("ab\r\ncd\nef")));
        Assert.Equal("ab", reader.ReadLine());
        // CR LF counts as one line end, and the position is in bytes: ab plus two line-end bytes
        // gives 4.
        Assert.Equal(4, reader.CurrentPosition);
        Assert.Equal(3, reader.GetCount(10));
        // GetCount returns 3 for both arguments and leaves the position at 4.
        Assert.Equal(3, reader.GetCount(1));
        Assert.Equal(4, reader.CurrentPosition);
        Assert.True(reader.GoToLine(2));
        Assert.Equal("ef", reader.ReadLine());
    }

    [Fact]
    public void CsvWithoutHeaderReadsEveryLine()
    {
        // With no header both lines are data, and the longer second line still leaves the file
        // valid.
        var csv = CsvFile.FromText("a;b\nc;d;e\n", omitHeader: true);
        Assert.Equal(2, csv.LinesCount);
        Assert.True(csv.IsValid());
    }

    [Fact]
    public void CsvByteOrderMarkIsNotPartOfTheHeader()
    {
        var csv = CsvFile.FromFile(new File { Data = [.. Encoding.UTF8.GetPreamble(), .. Encoding.UTF8.GetBytes("Name;City\nMiller;Berlin\n")] });
        Assert.Equal("Name", csv.Header[0]);
    }

    [Fact]
    public void CsvIsWrittenAndReadThroughAModel()
    {
        TestServer.Start(TestServer.Writing);
        var customer = new Customer { No = 7, Name = "Miller", City = "Berlin", Balance = 12.5m };
        var written = CsvFile.FromModel(customer);
        written.AddLine(customer.Row);

        // Next fills the target row from the next line and returns false once the lines are used
        // up.
        var read = CsvFile.FromFile(written.ToFile());
        var target = new Customer();
        Assert.True(read.Next(target.Row));
        Assert.Equal((7, "Miller", 12.5m), (target.No, target.Name, target.Balance));
        Assert.False(read.Next(target.Row));
    }

    [Fact]
    public void ReadingPastTheLastLineGivesAnEmptyLine()
    {
        var path = Write("bom.txt", Encoding.UTF8.GetPreamble());
        Assert.Equal(0, file.PrinoniaFileOpen(path, (int)PrinoniaFileMode.Open, (int)PrinoniaFileAccess.Read, Utf8, Text));
        string value = null;
        var read = 0;
        // A file holding only the byte-order mark is not at its end until a line is read; that
        // read returns 0 with an empty value.
        Assert.False(file.PrinoniaFileEof());
        Assert.Equal((0, ""), (file.PrinoniaFileReadLine(ref value, ref read), value));
        Assert.True(file.PrinoniaFileEof());
        file.PrinoniaFileClose();

        file.PrinoniaMemStrmCreate("eins\n", Utf8, Text);
        file.PrinoniaMemStrmSeek(0, (int)PrinoniaSeekOrgin.Begin);
        file.PrinoniaMemStrmReadLine(ref value, ref read);
        // Reading past the buffer's only line returns 0 and an empty value, not an error code.
        Assert.Equal((0, ""), (file.PrinoniaMemStrmReadLine(ref value, ref read), value));
    }

    [Fact]
    public void LoneCarriageReturnEndsALine()
    {
        var path = Write("cr.txt", Encoding.UTF8.GetBytes("eins\rzwei\ndrei"));
        Assert.Equal(0, file.PrinoniaFileOpen(path, (int)PrinoniaFileMode.Open, (int)PrinoniaFileAccess.Read, Utf8, Text));
        Assert.Equal(["eins", "zwei", "drei"], ReadLines(3));
    }

    [Fact]
    public void MemoryStreamWritesAppendAfterARead()
    {
        file.PrinoniaMemStrmCreate("eins\nzwei\n", Utf8, Text);
        file.PrinoniaMemStrmSeek(0, (int)PrinoniaSeekOrgin.Begin);
        string value = null;
        var read = 0;
        file.PrinoniaMemStrmReadLine(ref value, ref read);
        // The write lands at the end although the read stopped after the first line, so the whole
        // text reads back in order.
        file.PrinoniaMemStrmWriteLine("drei");
        file.PrinoniaMemStrmSeek(0, (int)PrinoniaSeekOrgin.Begin);
        file.PrinoniaMemStrmReadToEnd(ref value, ref read);
        Assert.Equal("eins\nzwei\ndrei\n", value);
    }

    [Fact]
    public void CopyOverwritesAnExistingTargetOnlyWhenAsked()
    {
        var source = Write("a.txt", [7]);
        var target = Write("b.txt", [1]);
        // Flag 0 refuses an existing target with 80201 and leaves it untouched; flag 1 overwrites
        // it.
        Assert.Equal(80201, file.PrinoniaCopyFile(source, target, 0));
        Assert.Equal([1], IOFile.ReadAllBytes(target));
        Assert.Equal(0, file.PrinoniaCopyFile(source, target, 1));
        Assert.Equal([7], IOFile.ReadAllBytes(target));
    }

    [Fact]
    public void UnknownCodePageIsAParameterError()
    {
        // An unknown code page returns 80897, the same code the date checks above give.
        Assert.Equal(80897, file.PrinoniaSetUserDefinedEncoding(12345));
    }
}
