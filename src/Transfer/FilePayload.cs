using System;

namespace Cysaria.Tasman.Api.Transfer
{
    /// <summary>
    /// An object wrapper for a file:
    ///		0 - the DataRow id
    ///		1 - the file's original name
    ///		2 - the file's length in bytes
    ///		3 - the file's byte stream
    /// </summary>
    public class FilePayload
    {
        /// <summary>
        /// Guid.Empty marks a payload not yet tied to a row; Data starts as an empty array, so it
        /// is never null unless assigned.
        /// </summary>
        public Guid Identifier { get; set; } = Guid.Empty;

        public int PropertyId { get; set; }

        public string FileName { get; set; }

        public long FileLength { get; set; }

        public byte[] Data { get; set; } = new byte[]{};
    }
}
