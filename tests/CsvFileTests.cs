/*
 * Round-trips a semicolon-separated CSV: a field holding a semicolon, quotes and a line break
 * survives writing and reading, and a line whose field count differs from the header is set aside
 * as corrupted instead of being counted.
 */
using System.Text;
using Cysaria.Tasman.Api.DataModel;

namespace Tests;

public class CsvFileTests
{
    [Fact]
    public void WrittenFileReadsBackWithEscapedFieldsAndCorruptedLines()
    {
        var written = CsvFile.Empty;
        written.SetHeader("Name", "Note");
        written.AddLine("A", "x;\"y\"\nz");
        written.AddLine("B", "plain");
        // The appended line has three fields against a two-field header.
        var text = Encoding.UTF8.GetString(written.ToFile().Data) + "C;1;2\r\n";

        var csv = CsvFile.FromFile(new File { Name = "a.csv", Data = Encoding.UTF8.GetBytes(text) });

        Assert.Equal(["Name", "Note"], csv.Header.Items);
        Assert.Equal(2, csv.LinesCount);
        Assert.Equal("x;\"y\"\nz", csv.Content[0][1]);
        Assert.Equal("plain", csv.Content[1][1]);
        Assert.False(csv.IsValid());
        Assert.Equal(["C", "1", "2"], csv.CorruptedLines[4].Items);

        // A lone header without a line ending gives zero lines.
        var headerOnly = CsvFile.FromFile(new File { Name = "h.csv", Data = Encoding.UTF8.GetBytes("Name;Note") });
        Assert.Equal(["Name", "Note"], headerOnly.Header.Items);
        Assert.Equal(0, headerOnly.LinesCount);
    }
}
