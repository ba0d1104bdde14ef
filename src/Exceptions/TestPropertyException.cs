namespace Cysaria.Tasman.Api.Exceptions
{
    /// <seealso cref="ControllerException" />
    public class TestPropertyException : ControllerException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TestPropertyException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public TestPropertyException(string message) : base(message) { }
    }
}
