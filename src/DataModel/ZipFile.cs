using Cysaria.Tasman.Api.ServerInterfaces;

namespace Cysaria.Tasman.Api.DataModel {
    /// <summary>
    /// Represents a group of data files that will be sent in to or out of Tasman as one single file.
    /// </summary>
    public class ZipFile : File {
        /// <summary>
        /// Gets the files.
        /// </summary>
        /// <value>
        /// The files inside the ZIP.
        /// </value>
        public List<File> Files { get; } = new List<File>();

        /// <summary>
        /// Gets or sets the password that protects the ZIP on export
        /// </summary>
        public string Password { get; set; } = string.Empty;
        
        /// <summary>
        /// Adds the specified file into the ZIP.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <exception cref="System.Exception">Cannot add unprocessed ZipFiles. Please use Compress() before.</exception>
        public void Add(File file) {
            // A ZipFile reports empty Data, so nesting one uncompressed would pack nothing; the
            // caller has to add the result of Compress() instead.
            if(file is ZipFile) {
                throw new Exception("Cannot add unprocessed ZipFiles. Please use Compress() before.");
            }
            Files.Add(file);
        }

        /// <summary>
        /// Gets or sets the data. This method will always return a <c>byte[0]</c>.<br/>
        /// When setting, an exception will be thrown, because it is not allowed to directly modify even uncompressed data.
        /// </summary>
        /// <exception cref="System.Exception">Cannot directly store data into a zip file. Please add Files instead</exception>
        public override byte[] Data {
            // Always empty, because the content lives in Files until Compress builds the archive
            // bytes.
            get => Array.Empty<byte>();
            set => throw new Exception("Cannot directly store data into a zip file. Please add Files instead");
        }

        /// <summary>
        /// Compresses all added files.
        /// </summary>
        /// <returns>A new file object that contains this zip as data.</returns>
        public File Compress() {
            // ToFile copies the metadata only; the empty Data it copies is overwritten by the
            // server-built archive on the next line.
            File compressed = ToFile();
            // Password and the current Files list are read at this moment, so files added
            // afterwards are not in the returned file.
            compressed.Data = Server.Action.CreateZip(Password, Files);
            return compressed;
        }


        /// <summary>
        /// Decompresses the specified compressed file.
        /// </summary>
        /// <returns>A zip file with the compressed file contents added</returns>
        public static ZipFile Decompress(File file, string password = "") => Server.Action.ExtractZip(file, password);

        /// <summary>
        /// Returns a plain File so the result can take Data and can itself be added to another
        /// ZipFile.
        /// </summary>
        private File ToFile() {
            return new File {
                Name = Name,
                Id = Id,
                Fetched = Fetched,
                Data = Data,
                LastEditor = LastEditor,
                LastEdited = LastEdited
            };
        }
    }
}
