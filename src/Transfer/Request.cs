using Cysaria.Tasman.Api.DataModel;
using System;

namespace Cysaria.Tasman.Api.Transfer
{
    public class Request
    {
        /// <summary>
        /// Fixed index positions for the login values, zero to four; senders and receivers must
        /// agree on them.
        /// </summary>
        public const int USER_ID = 0;
        public const int PASSWORD_ID = 1;
        public const int ACTIVE_DIRECTORY_ID = 2;
        public const int PUBLIC_KEY_ID = 3;
        public const int LOCALE_ID = 4;

        /// <summary>
        /// Gets or sets the old DataRow value.
        /// </summary>
        public DataRow OldDataRow { get; set; }

        /// <summary>
        /// Gets or sets the new DataRow value.
        /// </summary>
        public DataRow NewDataRow { get; set; }

        /// <summary>
        /// Gets or sets the active Company value.
        /// </summary>
        public Company Company { get; set; }

        /// <summary>
        /// Gets or sets the active WorkDate value.
        /// </summary>
        public DateTime WorkDate { get; set; }

        /// <summary>
        /// Gets or sets the security SessionId value.
        /// </summary>
        public System.Guid SessionId { get; set; }

        /// <summary>
        /// Gets or sets the ViewSessionId value.
        /// </summary>
        public System.Guid ViewSessionId { get; set; }

        /// <summary>
        /// The file which can be used for upload scenarios.
        /// </summary>
        public FilePayload File { get; set; }
    }
}
