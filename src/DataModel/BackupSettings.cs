namespace Cysaria.Tasman.Api.DataModel
{
    /// <summary>
    /// Flags sent to the server with a backup. The defaults match BackupFile, whose Backup() copies
    /// its three flags into a new instance.
    /// </summary>
    public class BackupSettings
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is full backup.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is full backup; otherwise, <c>false</c>.
        /// </value>
        public bool IsFullBackup { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [create companies].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [create companies]; otherwise, <c>false</c>.
        /// </value>
        public bool CreateCompanies { get; set; } = true;
        /// <summary>
        /// Gets or sets a value indicating whether [drop tables].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [drop tables]; otherwise, <c>false</c>.
        /// </value>
        public bool DropTables { get; set; } = true;
    }
}
