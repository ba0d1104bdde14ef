using System.Collections.Generic;

namespace Cysaria.Tasman.Api.DataModel
{
    /// <summary>
    /// One backup entry. It is either a model with its company and rows (IsFullBackup set by
    /// AddAll, rows added by Add), or only File set, as Add(File) creates it.
    /// </summary>
    public class BackupModel
    {
        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        public Model Model { get; set; }
        /// <summary>
        /// Gets or sets the company.
        /// </summary>
        /// <value>
        /// The company.
        /// </value>
        public Company Company { get; set; }
        /// <summary>
        /// Gets the rows.
        /// </summary>
        /// <value>
        /// The rows.
        /// </value>
        public List<DataRow> Rows { get; set; } = new List<DataRow>();
        /// <summary>
        /// Gets or sets a value indicating whether this instance is full backup.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is full backup; otherwise, <c>false</c>.
        /// </value>
        public bool IsFullBackup { get; set; }
        /// <summary>
        /// Gets or sets the file.
        /// </summary>
        /// <value>
        /// The file.
        /// </value>
        public File File { get; set; }
    }
}
