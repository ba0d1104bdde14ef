/*
 * Searches directories for entries and hands the results out one at a time. Callers add filters
 * with SetFilter, including at least one Path filter, and then call Find. Find lists the immediate
 * files or subfolders of every existing Path directory, keeps those whose names match the Name
 * filters and whose write times pass the LastEdit bounds, and queues them. Find and Next share
 * that queue: each Next call moves the next queued entry into EntryPath, EntryName, IsFile and
 * LastEdit, and Find already loads the first one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.Exceptions;

namespace Cysaria.Tasman.Api.FileTable;

public class FileTable
{
    /// <summary>
    /// All filters added since the last ClearFilters. Path and Name filters accumulate, while
    /// IsFile, LastEditBefore and LastEditAfter keep at most one entry each.
    /// </summary>
    private readonly List<FileTableFilter> filters;
    /// <summary>
    /// Results not yet read. The entry shown in the properties has already been dequeued, so after
    /// Find this holds one fewer than Find returned.
    /// </summary>
    private Queue<FileTableEntry> entries;

    /// <summary>
    /// These four properties describe the current entry. Next blanks them when the queue runs out.
    /// </summary>
    public string EntryPath { get; private set; }

    public string EntryName { get; private set; }

    public bool IsFile { get; private set; }

    public DateTime LastEdit { get; private set; }


    public FileTable()
    {
        filters = new List<FileTableFilter>();
        entries = new Queue<FileTableEntry>();
    }

    /// <summary>
    /// Content must be exactly the type the filter type expects, checked by GetType: string for
    /// Path and Name, bool for IsFile, DateTime for the two LastEdit bounds. Otherwise
    /// FileTableFilterContentTypeException is thrown before anything is stored.
    /// </summary>
    public void SetFilter(FileTableFilterType filtertype, object content, params FileTableFilterOption[] filteroptions)
    {
        switch (filtertype)
        {
            case FileTableFilterType.Path:
                if (content.GetType() != typeof(string)) { throw new FileTableFilterContentTypeException(content.GetType(), typeof(string), filtertype); }
                break;
            case FileTableFilterType.Name:
                if (content.GetType() != typeof(string)) { throw new FileTableFilterContentTypeException(content.GetType(), typeof(string), filtertype); }
                break;
            case FileTableFilterType.IsFile:
                if (content.GetType() != typeof(bool)) { throw new FileTableFilterContentTypeException(content.GetType(), typeof(bool), filtertype); }
                break;
            case FileTableFilterType.LastEditBefore:
                if (content.GetType() != typeof(DateTime)) { throw new FileTableFilterContentTypeException(content.GetType(), typeof(DateTime), filtertype); }
                break;
            case FileTableFilterType.LastEditAfter:
                if (content.GetType() != typeof(DateTime)) { throw new FileTableFilterContentTypeException(content.GetType(), typeof(DateTime), filtertype); }
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(filtertype), filtertype, null);
        }

        filters.Add(new FileTableFilter(filtertype, content, filteroptions)); //General case

        // For some filters only the last added filter is applied.
        if (filtertype == FileTableFilterType.IsFile && filters.Exists(filter => filter.Field == FileTableFilterType.IsFile))
        {
            // The filter was just added above, so this check always holds. Every filter of the
            // type is removed, including the new one, and the new one is re-added, leaving exactly
            // one.
            filters.RemoveAll(filter => filter.Field == FileTableFilterType.IsFile);
            filters.Add(new FileTableFilter(filtertype, content, filteroptions));
        }

        if (filtertype == FileTableFilterType.LastEditBefore && filters.Exists(filter => filter.Field == FileTableFilterType.LastEditBefore))
        {
            filters.RemoveAll(filter => filter.Field == FileTableFilterType.LastEditBefore);
            filters.Add(new FileTableFilter(filtertype, content, filteroptions));
        }

        if (filtertype == FileTableFilterType.LastEditAfter && filters.Exists(filter => filter.Field == FileTableFilterType.LastEditAfter))
        {
            filters.RemoveAll(filter => filter.Field == FileTableFilterType.LastEditAfter);
            filters.Add(new FileTableFilter(filtertype, content, filteroptions));
        }
    }

    public void ClearFilters()
    {
        filters.Clear();
    }

    /// <summary>
    /// FindAll returns a new list, so changing it does not change the stored filters.
    /// </summary>
    public List<FileTableFilter> GetFilters(FileTableFilterType filtertype)
    {
        return filters.FindAll(filter => filter.Field == filtertype);
    }


    /// <summary>
    /// Returns the number of entries found and makes the first one current. Throws
    /// MissingFileTablePathFilterException when no Path filter is set. Path directories that do not
    /// exist are skipped, so a search with only missing paths returns 0.
    /// </summary>
    public int Find()
    {
        if (filters.FindIndex(filter => filter.Field == FileTableFilterType.Path) == -1) { throw new MissingFileTablePathFilterException(); }

        // An earlier search's entries and current entry are dropped, so a search that finds
        // nothing leaves none.
        entries.Clear();
        Next();

        List<FileTableEntry> results = new();

        //Gather all entries for each folder
        foreach (FileTableFilter filter in filters.FindAll(filter => filter.Field == FileTableFilterType.Path))
        {
            if (Directory.Exists((string)filter.Content))
            {
                // Any IsFile filter set to true lists files. With no IsFile filter, or one set to
                // false, only subfolders are listed. Both enumerations read only the top level of
                // the directory.
                if (filters.Where(filter => filter.Field == FileTableFilterType.IsFile).Any(filter => (bool)filter.Content))
                {
                    results.AddRange(
                        Directory.EnumerateFiles((string)filter.Content)
                        .Select(file => new FileTableEntry { EntryPath = Path.GetDirectoryName(file), EntryName = Path.GetFileName(file), IsFile = true, LastEdit = File.GetLastWriteTime(file) })
                        );
                }
                else
                {
                    results.AddRange(
                        Directory.EnumerateDirectories((string)filter.Content)
                        .Select(folder => new FileTableEntry { EntryPath = Path.GetDirectoryName(folder), EntryName = new DirectoryInfo(folder).Name, IsFile = false, LastEdit = Directory.GetLastWriteTime(folder) })
                        );
                }
            }
        }

        if (results.Count == 0) { return 0; }

        //Filter entries for filter type Name
        List<FileTableEntry> resultcopy = new();
        foreach (FileTableFilter filter in filters.FindAll(filter => filter.Field == FileTableFilterType.Name))
        {
            if (((string)filter.Content).Contains('*'))
            {
                //Using a regexpattern because the wildcards can only be * and replacing the * isn't reliable enough

                var matchstring = Regex.Escape((string)filter.Content)
                    .Replace("\\*", ".*");
                // Example: "*.log" is escaped to "\*\.log", the escaped star becomes ".*", and
                // anchoring gives "^.*\.log$". The whole name must then match, and every character
                // other than * is taken literally.
                matchstring = "^" + matchstring + "$";

                // Each Name filter appends its own matches, so an entry matched by several Name
                // filters appears once per matching filter and is counted that many times.
                resultcopy.AddRange(results
                    .Where(
                        content => Regex.IsMatch(
                            content.EntryName,
                            matchstring,
                            filter.Options.Contains(FileTableFilterOption.IgnoreCase) ? RegexOptions.IgnoreCase : RegexOptions.None
                        )
                    )
                );
            }
            else
            {
                // Patterns without a star are checked by the filter's own IsMatch, after empty
                // names are left out.
                resultcopy.AddRange(results
                    .Where(content => !string.IsNullOrEmpty(content.EntryName))
                    .Where(content => filter.IsMatch(content.EntryName))
                );
            }
        }

        // With Name filters, only the entries they matched remain.
        if (filters.Any(filter => filter.Field == FileTableFilterType.Name))
            results = resultcopy;


        // SetFilter keeps at most one filter of each LastEdit type, so the first one found is the
        // only one. Entries whose write time its IsMatch rejects are removed; this runs after the
        // Name step.
        if (filters.Any(filter => filter.Field == FileTableFilterType.LastEditAfter))
        {
            FileTableFilter filter = filters.Find(x => x.Field == FileTableFilterType.LastEditAfter);

            results.RemoveAll(content => filter.IsMatch(content.LastEdit) == false);
        }

        if (filters.Any(filter => filter.Field == FileTableFilterType.LastEditBefore))
        {
            FileTableFilter filter = filters.Find(filter => filter.Field == FileTableFilterType.LastEditBefore);

            results.RemoveAll(content => filter.IsMatch(content.LastEdit) == false);
        }

        if (results.Count == 0) { return 0; }

        // Next makes the first result current, so Count() then reports one less than the value
        // returned here. For example, 3 results leave 2 queued.
        entries = new Queue<FileTableEntry>(results);
        Next();

        return results.Count;
    }

    public bool IsEmpty()
    {
        return entries.Count == 0;
    }

    /// <summary>
    /// Counts only entries not yet read, excluding the current one.
    /// </summary>
    public int Count()
    {
        return entries.Count;
    }

    /// <summary>
    /// Once the queue is empty, returns false and leaves the properties blank, with LastEdit set to
    /// BaseController.MinDate. Otherwise it copies the next entry into them and returns true.
    /// </summary>
    public bool Next()
    {
        EntryPath = "";
        EntryName = "";
        IsFile = false;
        LastEdit = BaseController.MinDate;

        if (entries.Count == 0) { return false; }

        FileTableEntry next = entries.Dequeue();

        EntryPath = next.EntryPath;
        EntryName = next.EntryName;
        IsFile = next.IsFile;
        LastEdit = next.LastEdit;

        return true;
    }

    public override string ToString()
    {
        // LastEdit uses the general "G" format of the current culture.
        return $"{nameof(EntryPath)}: {EntryPath}\n" +
               $"{nameof(EntryName)}: {EntryName}\n" +
               $"{nameof(IsFile)}: {IsFile}\n" +
               $"{nameof(LastEdit)}: {LastEdit:G}";
    }
}
