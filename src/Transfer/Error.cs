using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.Transfer
{
    /// <summary>
    /// Explains what the root-cause of an error was.
    /// </summary>
    /// <remarks>
    /// This is the basis for internationalized messages: the client uses the Class of the error to look up a localized message. Additional information: the Details are optional information typically to be presented by presentation layers as Details or Drill-down. MessageCaption is optional information that can be used as the caption of a message box, or drill-down header.
    /// </remarks>
    public class Error
    {
        /// <summary>
        /// Specifies on which Model the error occurred.
        /// </summary>
        /// <remarks>
        /// This is a control-flow property.
        /// </remarks>
        public int ModelId { get; set; }

        /// <summary>
        /// Specifies on which Property the error occurred.
        /// </summary>
        /// <remarks>
        /// This is a control-flow property.
        /// </remarks>
        public int PropertyId { get; set; }

        /// <summary>
        /// Specifies a short but descriptive message which is shown in the caption of a message box
        /// or the top of a drill-down panel.
        /// </summary>
        /// <remarks>
        /// This is an information property. It is optional, but recommended to serve as a caption.
        /// </remarks>
        public string MessageCaption { get; set; }

        /// <summary>
        /// Specifies extra information subordinate to the MessageCaption.
        /// </summary>
        /// <remarks>
        /// This is an information property. It is optional, but recommended to be shown as subordinate
        /// to the MessageCaption.
        /// </remarks>
        public string Details { get; set; }

        /// <summary>
        /// Specifies the type of error which occurred.
        /// </summary>
        public ErrorType Type { get; set; } = ErrorType.Unexpected;

        /// <summary>
        /// Specifies the class which the error belongs to.
        /// </summary>
        public ErrorClass Class { get; set; } = ErrorClass.None;
    }
}
