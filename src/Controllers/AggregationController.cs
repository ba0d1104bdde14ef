using Cysaria.Tasman.Api.Exceptions;
using Cysaria.Tasman.Api.ServerInterfaces;
using Cysaria.Tasman.Api.Util;
using File = Cysaria.Tasman.Api.DataModel.File;

namespace Cysaria.Tasman.Api.Controllers {
    /// <summary>
    /// Collection of named instances inside an aggregation.
    /// </summary>
    public class AggregationCollection<TInstance> {
        private readonly HashMap<string, TInstance> instances = new HashMap<string, TInstance>();

        /// <summary>
        /// The first call for a name creates an instance of the given type; later calls return that
        /// same instance and ignore the type argument.
        /// </summary>
        public T Get<T>(string name, Type type) where T : TInstance {
            this.instances.AddIfNotExisting(name, (T)Activator.CreateInstance(type));
            return (T)(object)this.instances[name];
        }
    }
    
    /// <summary>
    /// Reports are built on demand by Aggregate, which the server calls through Show, Print or
    /// Export.
    /// </summary>
    public abstract class AggregationController: BaseController {
        /// <summary>
        /// Called when [aggregate].
        /// </summary>
        protected abstract AggregationInstance OnAggregate();

        /// <summary>
        /// Shows the report on screen.
        /// </summary>
        public void Show() {
            Server.Action.ShowReport(this);
            // Ends the controller run once the report is handed over, so code after Show never
            // executes.
            throw new ControllerExitException();
        }

        /// <summary>
        /// Prints the report.
        /// </summary>
        public void Print() {
            Server.Action.PrintReport(this);
            throw new ControllerExitException();
        }

        /// <summary>
        /// Exports the report into a PDF file.
        /// </summary>
        public File Export() { return Server.Action.ExportReport(this); }

        public AggregationInstance Aggregate() {
            // OnPreAggregate is optional and found by name, so a public parameterless method with
            // that name runs before OnAggregate.
            Invoke("OnPreAggregate");
            return OnAggregate();
        }
    }
    }
