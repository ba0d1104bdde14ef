namespace Cysaria.Tasman.Api.Transfer
{
    /// <summary>
    /// A reuseable message class (for client i18n lookup).
    /// </summary>
    public enum ErrorClass
    {
        /// <summary>
        /// Requested Model PropertyId may not be a blank value.
        /// </summary>
        NotBlank = 0,

        /// <summary>
        /// Requested Model PropertyId exceeded value's max allowed length.
        /// </summary>
        LengthExceeded = 1,

        /// <summary>
        /// Entire data did not match the defined type of the Model PropertyId.
        /// </summary>
        PropertyType = 2,

        /// <summary>
        /// A table-relationship field contained a value that didnt exist in the target table.
        /// </summary>
        TableRelationNonExistingValue = 3,

        /// <summary>
        /// No message class.
        /// </summary>
        None = 4
    }
}
