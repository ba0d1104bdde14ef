using System;

namespace Cysaria.Tasman.Api.FileTable
{
    /// <summary>
    /// Representation of files and folders in the file system
    /// </summary>
    internal class FileTableEntry
    {
        /// <summary>
        /// Gets or sets the entry path.
        /// </summary>
        /// <value>The entry path.</value>
        public string EntryPath { get; set; }
        /// <summary>
        /// Gets or sets the name of the entry.
        /// </summary>
        /// <value>The name of the entry.</value>
        public string EntryName { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="FileTableEntry"/> is a file.
        /// </summary>
        /// <value><c>true</c> if this instance is file; otherwise, <c>false</c>.</value>
        public bool IsFile { get; set; }
        /// <summary>
        /// Gets or sets the last edit.
        /// </summary>
        /// <value>The last edit.</value>
        public DateTime LastEdit { get; set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Produces four lines, one per property. LastEdit uses the "G" format, so its text
            // depends on the current culture.
            return $"{nameof(this.EntryPath)}: {this.EntryPath}\n" +
                   $"{nameof(this.EntryName)}: {this.EntryName}\n" +
                   $"{nameof(this.IsFile)}: {this.IsFile}\n" +
                   $"{nameof(this.LastEdit)}: {this.LastEdit:G}";
        }
    }
}
