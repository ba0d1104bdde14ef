using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.ServerInterfaces;
using Cysaria.Tasman.Api.Util;
using System.Linq;

namespace Cysaria.Tasman.Api.DataModel
{
    /// <seealso cref="Cysaria.Tasman.Api.DataModel.File" />
    public class BackupFile : File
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

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        /// <exception cref="System.Exception">Cannot directly store data into a backup file. Please add data rows instead</exception>
        public override byte[] Data
        {
            // A backup file never holds bytes itself. Its content is collected in backupModels and
            // produced by Backup().
            get
            {
                return System.Array.Empty<byte>();
            }
            set
            {
                // Any code path that assigns Data on a BackupFile throws, including a copy or a
                // deserializer setting the property.
                throw new System.Exception("Cannot directly store data into a backup file. Please add data rows instead");
            }
        }

        /// <summary>
        /// Fulls the backup.
        /// </summary>
        public void FullBackup()
        {
            this.IsFullBackup = true;
        }
        /// <summary>
        /// Adds all.
        /// </summary>
        /// <param name="controller">The controller.</param>
        public void AddAll(ModelController controller)
        {
            // Keyed by Model.Id, so there is one entry per model, flagged as a full backup with no
            // individual rows.
            this.backupModels.Add(controller.Model.Id, new BackupModel()
            {
                Model = controller.Model,
                Company = controller.CurrentCompany,
                IsFullBackup = true
            });
        }

        /// <summary>
        /// Adds the specified controller.
        /// </summary>
        /// <param name="controller">The controller.</param>
        public void Add(ModelController controller)
        {
            // Keyed by Model.Id like AddAll. The row is appended to whichever entry exists for
            // that id.
            this.backupModels.AddIfNotExisting(controller.Model.Id, new BackupModel()
            {
                Model = controller.Model,
                Company = controller.CurrentCompany
            });
            // The controller's current row is converted at call time. Call Add once per row after
            // moving the controller.
            this.backupModels[controller.Model.Id].Rows.Add(controller.Row.ToDataRow());
        }
        /// <summary>
        /// Adds the specified file.
        /// </summary>
        /// <param name="file">The file.</param>
        public void Add(File file)
        {
            // The counter is decremented before use, so files get keys -1, -2, -3 and so on. This
            // keeps them apart from model entries as long as model Ids are not negative.
            this.backupModels.Add(--this.fileCounter, new BackupModel()
            {
                File = file
            });
        }

        /// <summary>
        /// Backups this instance.
        /// </summary>
        public LocalFile Backup()
        {
            // Collected entries stay, so a later Backup call includes them again.
            return Server.Action.CreateBackup(this.backupModels.Values.ToList(), new BackupSettings()
            {
                CreateCompanies = this.CreateCompanies,
                IsFullBackup = this.IsFullBackup,
                DropTables = this.DropTables
            });
        }
        /// <summary>
        /// Restores the specified file.
        /// </summary>
        /// <param name="file">The file.</param>
        public static void Restore(File file)
        {
            // Sends file.Data as is. A BackupFile passed here would send an empty array, because
            // its Data getter always returns one.
            Server.Action.Restore(file.Data);
        }
        
        private int fileCounter;
        private readonly HashMap<int, BackupModel> backupModels = new HashMap<int, BackupModel>();
    }
}
