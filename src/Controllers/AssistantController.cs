using System.Runtime.CompilerServices;
using System.Numerics;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Exceptions;
using Cysaria.Tasman.Api.ServerInterfaces;
using File = Cysaria.Tasman.Api.DataModel.File;

namespace Cysaria.Tasman.Api.Controllers {
    /// <summary>
    /// Base class for all assistant controllers.
    /// <para>This can be used to do any logic while showing an assistant.</para>
    /// <para>You can store temporary data inside an assistant by using the <see cref="GetValue{T}"/> and <see cref="SetValue{T}"/> methods that access the assistant properties.</para>
    /// <para>All controller will automatically be subscribed to all events of the parent module.</para>
    /// </summary>
    public abstract class AssistantController: BaseController, IHasViewProperties {
        private ModelDataRow row;

        /// <summary>
        /// Gets or sets the data row that stores temporary assistant data.
        /// Usually this is handled automatically.
        /// </summary>
        public ModelDataRow Row {
            get {
                return row;
            }
            set {
                row = value;
            }
        }

        /// <summary>
        /// Gets or sets the view properties that will be set by the parent module's ViewProperties.
        /// </summary>
        public ViewProperties ViewProperties { get; set; } = new ViewProperties();

        /// <summary>
        /// Creates an instance of an assistant.
        /// </summary>
        public AssistantController() {
            // Without an assistant ID the controller stays uninitialised: Assistant, Model and Row
            // remain null and OnInit is not invoked.
            if (AssistantId == 0) {
                return;
            }
            this.Assistant = Server.LookUp.Assistant(AssistantId);
            // The negated assistant ID keeps this in-memory model apart from real models; the
            // assistant's appendices become its properties.
            this.Model = new Model {
                Name = Assistant.Name,
                Id = -Assistant.Id,
                IsCompanyInstance = true,
                Localization = Assistant.Localization,
                PrimaryKeys = new List<PrimaryKey>(),
                Properties = new List<Property>(Assistant.Appendices)
            };

            ModelId = Model.Id;
            // Row has to exist before OnInit runs, so that init code can call GetValue and
            // SetValue.
            Row = new ModelDataRow(Model, Server.Transaction.GetTimestamp(), (Assistant)null);
            Invoke("OnInit");
        }

        /// <summary>
        /// Gets the value of a <see cref="Step"/> <see cref="Property"/> of this <see cref="Assistant"/>
        /// </summary>
        /// <typeparam name="T">The type of data that is to be expected from this <see cref="Property"/></typeparam>
        /// <param name="propertyName">The property to be read</param>
        public new T GetValue<T>([CallerMemberName] string propertyName = null) {
            object result = Row[propertyName];
            // A missing string comes back as empty instead of null, and other missing values as
            // default(T), for example 0 for int.
            if (result == null && typeof(T) == typeof(string)) {
                return (T)(object)string.Empty;
            }
            if (result == null) {
                return default(T);
            }
            // Whole numbers can be stored as long; a long of 5 asked for as BigInteger comes back
            // as BigInteger 5 instead of failing the cast.
            if (result is long && typeof(T) == typeof(BigInteger)) {
                return (T)Convert.ChangeType(new BigInteger((long)result), typeof(T));
            }
            return (T)result;
        }

        /// <summary>
        /// Sets the value of a <see cref="Step"/> <see cref="Property"/> of this <see cref="Assistant"/>
        /// </summary>
        /// <typeparam name="T">The type of data that is to be written into this <see cref="Property"/></typeparam>
        /// <param name="value">The new value that shall be stored</param>
        /// <param name="propertyName">The property to be written</param>
        public void SetValue<T>(T value, [CallerMemberName] string propertyName = null) {
            // The name must match an appendix of the assistant; the appendix's type decides how
            // the value is converted before it is stored.
            Property property = Assistant.Appendices.Find(appendix => appendix.Name == propertyName);
            Row[propertyName] = DataTypes.Processor[property.Type].ConvertSetValue(value);
        }


        /// <summary>
        /// Continues this assistant at a specific step in its workflow.
        /// </summary>
        /// <param name="stepId">The unique ID of a step in the assistant workflow.</param>
        /// <remarks>The current assistant execution will be stopped and no further commands after this method call will be performed.</remarks>
        public void GoToStep(int stepId) {
            Log("Goto step " + stepId);
            // The exception carries the target step and aborts the current run; code after
            // GoToStep never executes.
            throw new AssistantStepException(stepId);
        }

        /// <summary>
        /// Continues this assistant at a specific step in its workflow.
        /// </summary>
        /// <param name="stepName">The name of a step in the assistant workflow.</param>
        /// <remarks>The current assistant execution will be stopped and no further commands after this method call will be performed.</remarks>
        public void GoToStep(string stepName) {
            // Step names are matched exactly, and the first matching step wins.
            Step s = Assistant.Steps.Find(x => x.Name == stepName);
            if (s == null) {
                throw new ControllerException(@"Cannot find step " + stepName + " in assistant");
            }
            GoToStep(s.Id);
        }

        /// <summary>
        /// Show the assistant to the user.
        /// </summary>
        /// <remarks>The current controller execution will be stopped and no further commands after this method call will be performed.</remarks>
        public void Show() {
            // Assistant is null when the subclass gave no assistant ID, because the constructor
            // then skips the lookup.
            if (Assistant == null) {
                throw new ControllerException( "Wie konnte das denn passieren? Der ist ja einfach null");
            }
            Server.Action.ShowAssistant(this);
            // Stops the controller once the assistant is handed to the server for display.
            throw new ControllerExitException();
        }
    }
}
