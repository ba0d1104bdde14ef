using Cysaria.Tasman.Api.FileTable;
using System;

namespace Cysaria.Tasman.Api.Exceptions
{
    /// <seealso cref="System.Exception" />
    public class FileTableFilterContentTypeException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileTableFilterContentTypeException"/> class.
        /// </summary>
        /// <param name="receivedtype">The receivedtype.</param>
        /// <param name="expectedtype">The expectedtype.</param>
        /// <param name="filtertype">The filtertype.</param>
        public FileTableFilterContentTypeException(Type receivedtype, Type expectedtype, FileTableFilterType filtertype) :
            base($"The data type for the filter of type {filtertype}. Expected: {expectedtype.Name}, Got: {receivedtype.Name}")
        {
        }
    }
}
