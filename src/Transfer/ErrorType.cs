namespace Cysaria.Tasman.Api.Transfer
{
    /// <summary>
    /// Used to identify the kind of error a caller has to manage.
    /// </summary>
    public enum ErrorType
    {
        /// <summary>
        /// The passed operation was a delete operation. However, parent/child row relationships are defined that prevents
        /// the everything from beeing persisted as requested.
        /// </summary>
        TableRelationValidation = 0,

        /// <summary>
        /// No data was affected by the operation.
        /// </summary>
        NoDataAffected = 1,

        /// <summary>
        /// Quite self-explaining.. When i.e. having requested an update
        /// and the value for the primary key did not exist, this error is raised.
        /// </summary>
        /// <remarks>
        /// The primary key error type exist due to the implementation
        /// does not pass a "whole" IDataRow, but rather an array of some values. This results in
        /// that the client does not know the ID... yet
        /// </remarks>
        ContentValidation = 2,

        /// <summary>
        /// Indicates a (LogRequest)-Error, e.g. where a required parameter
        /// is missing. ResponseType will usually be set to 'Error'.
        /// </summary>
        TechnicalValidation = 3,

        /// <summary>
        /// Is returned to the Tasman client if the request.EndPoint cant be validated, meaning:
        /// - SessionId is not valid
        /// - Session has expired
        /// </summary>
        /// <remarks>
        /// When the interface gets an EndpointException-error, it navigates
        /// the user to the login screen. Ordinary errors must pe presented as usual..
        /// </remarks>
        EndpointValidation = 4,

        /// <summary>
        /// Some unexpected exception happened. For instance SQL-injection.
        /// </summary>
        Unexpected = 5,

        /// <summary>
        /// Is returned to the Tasman client if the request.EndPoint cant be found.
        /// </summary>
        EndpointNotFound = 6,

        /// <summary>
        /// When a requested resource was not found.
        /// </summary>
        ResourceNotFound = 7,

        /// <summary>
        /// Requested parameter value was not supported.
        /// </summary>
        /// <remarks>
        /// Typically this is returned where parameters have special rules to what to send into them. For instance
        /// for sorting only supports writing Property1_Property2_PropertyN.
        /// </remarks>
        NotSupported = 8,

        /// <summary>
        /// The request contained anything that was not valid from a technical point of view.
        /// </summary>
        /// <remarks>
        /// For instance when defining what data array columns should be returned. I.e.
        /// properties:0_1_2_900, where 900 is an invalid propertyId.
        /// </remarks>
        SyntaxError = 9,

        /// <summary>
        /// Some error occured during server-side workflow execution. Also check error.class.
        /// </summary>
        ControllerError = 10,

        /// <summary>
        /// Some error occured during server-side workflow execution, which was caused by what the user had provided as data
        /// input. Also check error.class.
        /// </summary>
        ControllerUserError = 11,

        /// <summary>
        /// Data could no be saved early.
        /// </summary>
        /// <remarks>
        /// Parent row table could not be saved parent to the manipulation of its child rows, which is required due to
        /// :mandatory :table-relationship.
        /// </remarks>
        EarlyCreateNotPossible = 12,

        /// <summary>
        /// The system could not match the authentification credentials with any user.
        /// </summary>
        AuthenticationFailed = 13,

        /// <summary>
        /// End-user is not logged in, may be what caused this error type.
        /// </summary>
        NotAuthenticated = 14,

        /// <summary>
        /// The requested action could not be found. Check integration file.
        /// </summary>
        ActionNotFound = 15,

        /// <summary>
        /// A user-input date field value could not be parsed nor deserialized into a date type.
        /// </summary>
        DateSyntax = 16
    }
}
