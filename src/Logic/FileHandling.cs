using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cysaria.Tasman.Api.Exceptions;

namespace Cysaria.Tasman.Api.Logic
{
    /// <summary>
    /// Class for methods related to file handling.
    /// </summary>
    public class FileHandling
    {
        /// <summary>
        /// Reads the entire file, as specified by 'pathtofile', and returns the its contents.
        /// </summary>
        /// <param name="pathtofile">File path.</param>
        /// <returns>String presenting the contents of the file.</returns>
        public static string ReadTextFile(string pathtofile) //takes the entire file
        {
            return File.ReadAllText(pathtofile);
        }

        /// <summary>
        /// Reads a range of lines of the file, as specified by 'pathtofile', and returns it as an array of strings.
        /// </summary>
        /// <param name="pathtofile">File path.</param>
        /// <param name="beginatline">Reading will begin at this line (inclusive).</param>
        /// <param name="endatline">Reading will end at this line (inclusive).</param>
        /// <returns>Lines the file as an array of string.</returns>
        public static string[] ReadTextFileLines(string pathtofile, int beginatline = 0, int endatline = int.MaxValue) //reads lines beginatline to endatline; inclusive
        {
            string[] allFileLines = File.ReadAllLines(pathtofile);
            if (beginatline >= allFileLines.Length || beginatline < 0 || endatline < 0 || endatline < beginatline) throw new IndexOutOfRangeException();
            if (endatline >= allFileLines.Length) endatline = allFileLines.Length - 1;
            // The range end is exclusive, hence the +1.
            return allFileLines[beginatline..(endatline + 1)];
        }

        /// <summary>
        /// Reads a specific line, determined by 'line', and returns it as a string.
        /// </summary>
        /// <param name="pathtofile">File path.</param>
        /// <param name="line">The line that will be read.</param>
        /// <returns>Contents of the line as a string.</returns>
        public static string ReadTextFileSingleLine(string pathtofile, int line)
        {
            string[] allFileLines = File.ReadAllLines(pathtofile);
            // A negative line also ends in IndexOutOfRangeException, from the array access.
            if (line >= allFileLines.Length) throw new IndexOutOfRangeException();
            return allFileLines[line];
        }

        /// <summary>
        /// Reads and interprets the entire file, as specified by 'pathtofile', as a csv file and returns it as an array of string arrays.
        /// </summary>
        /// <param name="pathtofile">File path.</param>
        /// <param name="seperator">Delimiter.</param>
        /// <returns>CSV file as an array of arrays of strings.</returns>
        public static string[][] ReadCsvFile(string pathtofile, char seperator = ',') //returns array of lines of the array of cells
        {
            string[] allFileLines = File.ReadAllLines(pathtofile);
            string[][] ret = new string[allFileLines.Length][];
            for (int i = 0; i < allFileLines.Length; i++) //split all lines 
            {
                // Plain Split with no quote handling, so a separator inside quotes still splits
                // the cell.
                ret[i] = allFileLines[i].Split(seperator);
            }
            // Files with zero or one line skip the check. Every other line must have as many cells
            // as the first, and a blank line counts as one cell. The exception gets the zero-based
            // line index.
            if (ret.Length <= 1) return ret;
            var lineLength = ret[0].Length;
            for (int i = 1; i < ret.Length; i++) //compare lengths
            {
                if (ret[i].Length != lineLength) throw new InvalidCsvException(pathtofile, in i);
            }
            return ret;
        }

        /// <summary>
        /// Reads and interprets the entire file, as specified by 'pathtofile', as a fixed width format file with either columns positions or widths given and returns it as an array of string arrays.
        /// </summary>
        /// <param name="pathtofile">File Path.</param>
        /// <param name="columnwidths">If true, interprets 'columndata' as widths, else as column starting points.</param>
        /// <param name="columndata">Column data.</param>
        /// <returns>Fixed width file formatted to an array of arrays of strings.</returns>
        public static string[][] ReadFixedWidthFile(string pathtofile, bool columnwidths, params int[] columndata)
        {
            string[] allFileLines = File.ReadAllLines(pathtofile);
            string[][] ret = new string[allFileLines.Length][];
            if (columnwidths)
            {
                for (int i = 0; i < allFileLines.Length; i++) //for each line
                {
                    string[] line = new string[columndata.Length];
                    for (int j = 0; j < columndata.Length; j++) //for each column
                    {
                        // Passing the array element by ref makes RetrieveFromBegin cut the taken
                        // characters off allFileLines[i], so each width reads on from the previous
                        // column. Example: widths 3,2 on "abcdefg" give "abc" and "de", and "fg"
                        // is dropped.
                        line[j] = RetrieveFromBegin(ref allFileLines[i], columndata[j]).Trim();
                    }
                    ret[i] = line;
                }
            }
            else
            {
                for (int i = 0; i < allFileLines.Length; i++) //for each line
                {
                    string[] line = new string[columndata.Length];
                    // Needs at least one start position. The last column has no next start and
                    // runs to the end of the line.
                    for (int j = 0; j < columndata.Length - 1; j++)
                    {
                        // Width is the gap to the next start, so starts must ascend. Example:
                        // starts 0,5 give a first cell 5 characters wide.
                        int cellLength = columndata[j + 1] - columndata[j];
                        // Starts are passed one higher, as RetrieveFromBegin reads a line's first
                        // character at position 1.
                        string cellContent = TasmanString.CopyStr(allFileLines[i], columndata[j] + 1, cellLength);
                        line[j] = cellContent.Trim();
                    }
                    string lastcell = TasmanString.CopyStr(allFileLines[i], columndata[columndata.Length - 1] + 1, int.MaxValue);
                    line[^1] = lastcell.Trim();
                    ret[i] = line;
                }
            }
            return ret;
        }

        /// <summary>
        /// Writes the string given by 'content' onto the file specified by 'pathtofile'. Previous file is overwritten if existed.
        /// </summary>
        /// <param name="pathtofile">File path.</param>
        /// <param name="content">Content of the file.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static void WriteTextFile(string pathtofile, string content)
        {
            // Null is rejected before the file is touched, so an existing file is not emptied.
            if (content == null) throw new ArgumentNullException();
            File.WriteAllText(pathtofile, content);
        }

        /// <summary>
        /// Writes an array of strings, line by line, as content onto the file specified by 'pathtofile'. Previous file is overwritten if existed, else new file is created.
        /// </summary>
        /// <param name="pathtofile">File path.</param>
        /// <param name="lines">Lines of the file.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static void WriteTextFileLines(string pathtofile, IEnumerable<string> lines)
        {
            if (lines == null) throw new ArgumentNullException();
            File.WriteAllLines(pathtofile, lines);
        }

        /// <summary>
        /// Appends the string given by 'content' to the end of the file specified by 'pathtofile'. New file is created if it wasn't existed.
        /// </summary>
        /// <param name="pathtofile">File path</param>
        /// <param name="content">Will be appended to the file.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static void AppendTextFile(string pathtofile, string content)
        {
            if (content == null) throw new ArgumentNullException();
            File.AppendAllText(pathtofile, content);
        }

        /// <summary>
        /// Appends the array of strings given by 'lines' to end of the file specified by 'pathtofile'. New file is created if it wasn't existed.
        /// </summary>
        /// <param name="pathtofile">File path.</param>
        /// <param name="lines">Will be appended to the file</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static void AppendTextFileLines(string pathtofile, IEnumerable<string> lines)
        {
            if (lines == null) throw new ArgumentNullException();
            File.AppendAllLines(pathtofile, lines);
        }

        /// <summary>
        /// Writes an array of string arrays, line by line, as a csv formatted content onto the file specified by 'pathtofile'. Previous file is overwritten if existed, else new file is created.
        /// </summary>
        /// <param name="pathtofile">File path.</param>
        /// <param name="content">Contents that will be written to the file.</param>
        /// <param name="seperator">CSV delimiter.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static void WriteCsvFile(string pathtofile, IEnumerable<string[]> content, char seperator = ',')
        {
            if (content == null) throw new ArgumentNullException();
            // Cells are joined without quoting or escaping, so a cell holding the separator reads
            // back as extra cells.
            var csvContent = content.Select(line => string.Join(seperator, line));
            File.WriteAllLines(pathtofile, csvContent);
        }

        /// <summary>
        /// Appends a csv string to the end of the file specified by 'pathtofile'. New file is created if it wasn't existed.
        /// </summary>
        /// <param name="pathtofile">File path.</param>
        /// <param name="line">A string to be appended to the end of the csv file.</param>
        /// <param name="seperator">CSV delimiter.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static void AppendCsvLine(string pathtofile, string[] line, char seperator = ',')
        {
            if (line == null) throw new ArgumentNullException();
            File.AppendAllLines(pathtofile, [string.Join(seperator, line)]);
        }

        /// <summary>
        /// Writes an array of string arrays, line by line, as a fixed-width formatted content onto the file specified by 'pathtofile'. Previous file is overwritten if existed, else new file is created.
        /// </summary>
        /// <param name="pathtofile">File path.</param>
        /// <param name="content">Contents that will be written to the file.</param>
        /// <param name="linelength">Width of each line.</param>
        /// <param name="columnbegins">Column starting points.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        public static void WriteFixedWidthFile(string pathtofile, IEnumerable<string[]> content, int linelength, params int[] columnbegins)
        {
            if (content == null) throw new ArgumentNullException();
            if (columnbegins.Length < 1) throw new ArgumentOutOfRangeException(nameof(columnbegins), "Too few arguments for column begins");
            // The last start must lie below linelength so the last column gets a width above zero.
            // Ascending order of the starts is not checked.
            if (linelength < 0 || columnbegins[^1] >= linelength) throw new ArgumentOutOfRangeException(nameof(linelength));
            List<string> lines = new List<string>();
            foreach (var line in content)
            {
                for (int i = 0; i < columnbegins.Length; i++)
                {
                    // Column i is as wide as the next start minus its own, and the last column
                    // runs to linelength. Each cell is padded or cut to exactly that width,
                    // changing the caller's arrays in place. Example: starts 0,4 and length 10
                    // give widths 4 and 6. Each row needs at least columnbegins.Length cells.
                    if (line[i].Length < (i + 1 > columnbegins.Length - 1 ? linelength : columnbegins[i + 1]) - columnbegins[i]) line[i] = line[i].PadRight((i + 1 > columnbegins.Length - 1 ? linelength : columnbegins[i + 1]) - columnbegins[i]);
                    else if (line[i].Length > (i + 1 > columnbegins.Length - 1 ? linelength : columnbegins[i + 1]) - columnbegins[i]) line[i] = line[i].Substring(0, (i + 1 > columnbegins.Length - 1 ? linelength : columnbegins[i + 1]) - columnbegins[i]);
                }
                // Cells beyond the last start are joined too, then cut off by the slice.
                lines.Add(string.Join(string.Empty, line)[..linelength]);
            }
            File.WriteAllLines(pathtofile, lines);
        }

        /// <summary>
        /// Cuts the returned text off the caller's string.
        /// </summary>
        private static string RetrieveFromBegin(ref string input, int length)
        {
            string ret = TasmanString.CopyStr(input, 1, length);
            // Removing ret.Length instead of length keeps Remove inside the string when fewer
            // characters come back.
            input = input.Remove(0, ret.Length);
            return ret;
        }
    }
}
