/*
 * Describes one filesystem-iteration criterion: a field to test, the value to test it against, and
 * options that change the test. The constructor checks each option against the field and stores
 * only the ones the field supports, throwing on any other. IsMatch casts its input and the stored
 * content to the type the field needs and applies the test. Compared cuts timestamps to whole days
 * when DateOnly is set. The content's type is not checked until IsMatch casts it.
 */
using Cysaria.Tasman.Api.Exceptions;
using Cysaria.Tasman.Api.Util;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Cysaria.Tasman.Api.FileTable;

/// <summary>
/// Filter for filesystem iteration
/// </summary>
public class FileTableFilter
{
    /// <summary>
    /// Gets the field.
    /// </summary>
    /// <value>The field.</value>
    public FileTableFilterType Field { get; set; }
    /// <summary>
    /// Gets the content.
    /// </summary>
    /// <value>The content.</value>
    public object Content { get; set; }
    /// <summary>
    /// Gets the options.
    /// </summary>
    /// <value>The options.</value>
    public List<FileTableFilterOption> Options { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="FileTableFilter"/> class.
    /// </summary>
    /// <param name="field">The field.</param>
    /// <param name="content">The content.</param>
    /// <param name="options">The options.</param>
    /// <exception cref="ArgumentOutOfRangeException">
    /// field
    /// or
    /// option
    /// or
    /// option
    /// </exception>
    public FileTableFilter(FileTableFilterType field, object content, params FileTableFilterOption[] options)
    {
        this.Field = field;
        this.Content = content;
        // Options starts empty. A call with no options never enters the loop, so the field itself
        // is then checked only when IsMatch runs.
        this.Options = new List<FileTableFilterOption>();
        foreach (FileTableFilterOption option in options)
        {
            // Each option is accepted or rejected per field. Supported options are stored,
            // unsupported enum members raise InvalidFileTableFilterOptionException, and values
            // outside the enum raise ArgumentOutOfRangeException. An option passed twice is stored
            // twice, which has no effect because IsMatch only checks Contains.
            switch (field)
            {
                case FileTableFilterType.Path:
                    switch (option)
                    {
                        case FileTableFilterOption.IgnoreCase:
                            this.Options.Add(option);
                            break;
                        case FileTableFilterOption.DateOnly:
                            throw new InvalidFileTableFilterOptionException(field, option);
                        default:
                            throw new ArgumentOutOfRangeException(nameof(option), option, null);
                    }
                    break;

                case FileTableFilterType.Name:
                    switch (option)
                    {
                        case FileTableFilterOption.IgnoreCase:
                            this.Options.Add(option);
                            break;
                        case FileTableFilterOption.DateOnly:
                            throw new InvalidFileTableFilterOptionException(field, option);
                        default:
                            throw new ArgumentOutOfRangeException(nameof(option), option, null);
                    }
                    break;
                // A boolean field takes no option, so any option at all throws here; with none,
                // the filter is built.
                case FileTableFilterType.IsFile:
                    throw option switch
                    {
                        FileTableFilterOption.IgnoreCase => new InvalidFileTableFilterOptionException(field, option),
                        FileTableFilterOption.DateOnly => new InvalidFileTableFilterOptionException(field, option),
                        _ => new ArgumentOutOfRangeException(nameof(option), option, null),
                    };
                // Date fields accept only DateOnly, the mirror of the text fields, which accept
                // only IgnoreCase.
                case FileTableFilterType.LastEditBefore:
                    switch (option)
                    {
                        case FileTableFilterOption.IgnoreCase:
                            throw new InvalidFileTableFilterOptionException(field, option);
                        case FileTableFilterOption.DateOnly:
                            this.Options.Add(option);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(option), option, null);
                    }
                    break;
                case FileTableFilterType.LastEditAfter:
                    switch (option)
                    {
                        case FileTableFilterOption.IgnoreCase:
                            throw new InvalidFileTableFilterOptionException(field, option);
                        case FileTableFilterOption.DateOnly:
                            this.Options.Add(option);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(option), option, null);
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(field), field, null);
            }
        }
    }

    public bool IsMatch(object input)
    {
        // Input must be the entry's value for this field: a string for Name, a bool for IsFile, a
        // DateTime for the date fields. Any other type fails the cast with InvalidCastException.
        switch (this.Field)
        {
            case FileTableFilterType.Path:
                // Path filters have no per-entry test here, so IsMatch always throws for them.
                throw new NotSupportedException("Method IsMatch not supported for filter type Path");
            case FileTableFilterType.Name:
                string str = (string)input;
                string expected = (string)this.Content;

                // Matching is a substring test, not equality. Content "log" matches the name
                // "catalog.txt", and with IgnoreCase also "CATALOG.TXT" under current-culture
                // rules.
                if (this.Options.Contains(FileTableFilterOption.IgnoreCase))
                {
                    return str.Contains(expected, StringComparison.CurrentCultureIgnoreCase);
                }
                else
                {
                    return str.Contains(expected);
                }
            case FileTableFilterType.IsFile:
                return (bool)input == (bool)this.Content;
            case FileTableFilterType.LastEditBefore:
                // The comparison is strict, so an entry edited exactly at Content matches neither
                // LastEditBefore nor LastEditAfter. With DateOnly only the days are compared.
                return Compared((DateTime)input) < Compared((DateTime)this.Content);
            // Example: with content at 12:00 and an input at 18:00 on the same day, the input
            // matches without DateOnly. With DateOnly both become midnight of that day and neither
            // is later, so there is no match.
            case FileTableFilterType.LastEditAfter:
                return Compared((DateTime)input) > Compared((DateTime)this.Content);
            default:
                throw new ArgumentOutOfRangeException(nameof(this.Field), this.Field, null);
        }
    }

    /// <summary>
    /// Drops the time of day when DateOnly is set, so both sides of a date comparison are cut the
    /// same way.
    /// </summary>
    private DateTime Compared(DateTime value) => this.Options.Contains(FileTableFilterOption.DateOnly) ? value.Date : value;
}
