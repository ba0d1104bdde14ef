/*
 * Gives every controller a common base. The constructor copies the session company into a
 * per-instance current company, reads model, view, controller, assistant and tile ids from class
 * attributes, and loads the model definitions. Most members pass through to the session-wide
 * Server facade or to static helpers for dates, strings, files, arrays, math, cryptography and
 * messages, so subclasses can call them as if they were local. Child controllers, model caches and
 * extension wrappers go into three per-instance maps keyed by the calling member's name and are
 * read back from those maps after each AddIfNotExisting call. Download, Refresh, DirectDownload,
 * ShowReport and Exit end a controller run by throwing ControllerExitException, and Error throws
 * as well, so code written after these calls does not run.
 */
using Cysaria.ReportEngine.Model;
using Cysaria.Tasman.Api.Attributes;
using Cysaria.Tasman.Api.Controllers.Rest;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Exceptions;
using Cysaria.Tasman.Api.Extension;
using Cysaria.Tasman.Api.Logic;
using Cysaria.Tasman.Api.ServerInterfaces;
using Cysaria.Tasman.Api.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using ReportTemplate = Cysaria.ReportEngine.Model.Template;
using ReportData = Cysaria.Tasman.Api.DataModel.ReportData;

namespace Cysaria.Tasman.Api.Controllers
{
    using System.Linq;

    public abstract class BaseController
    {
        /// <summary>
        /// Earliest value handed out by MinDate and MinTime: midnight on January 1 of SQL_MIN_YEAR
        /// (1753). The constant may be used here before its declaration because constants are
        /// compile-time values; the field is internal, so other classes in the assembly can read
        /// it.
        /// </summary>
        internal static readonly DateTime SqlMinDateTime = new(SQL_MIN_YEAR, 1, 1);

        /// <summary>
        /// Latest value handed out by MaxDate: the last millisecond of year 9999, the highest year
        /// DateTime accepts.
        /// </summary>
        private static readonly DateTime SqlMaxDateTime = new(9999, 12, 31, 23, 59, 59, 999);
        /// <summary>
        /// Time-only values in this class sit on the 1753-01-01 base date (see Time). This field is
        /// the last millisecond of that day and is handed out by MaxTime.
        /// </summary>
        private static readonly DateTime SqlMaxTime = new(SQL_MIN_YEAR, 1, 1, 23, 59, 59, 999);
        private const int SQL_MIN_YEAR = 1753;
        /// <summary>
        /// Model definitions fetched once by the constructor. GetModelIdByName, GetModelNameById
        /// and GetModelById search this list instead of asking the server on each call.
        /// </summary>
        private List<Model> models;

        /// <summary>
        /// These five ids are set by AddAttributeIds from class attributes during construction.
        /// Each stays 0 when its attribute is absent, and the public setters can overwrite them
        /// afterwards.
        /// </summary>
        private int modelId;
        private int viewId;
        private int codeId;
        private int assistantId;
        private int tileId;

        /// <summary>
        /// Model caches stored by GetModelCache under the calling member's name. The map is an
        /// instance field, so two controller objects never share entries.
        /// </summary>
        private readonly HashMap<string, IModelCacheController> cacheStore = new HashMap<string, IModelCacheController>();
        /// <summary>
        /// Extension wrappers stored by GetExtension under the calling member's name.
        /// </summary>
        private readonly HashMap<string, ExtensionWrapper> extensionStore = new HashMap<string, ExtensionWrapper>();

        /// <summary>
        /// Child controllers shared by Get, GetTemporary and both GetUsingPreviousRow overloads,
        /// keyed only by the calling member's name; Clear removes one entry. If a name already
        /// holds a controller that cannot be cast to the T of a later request, that request fails
        /// at its cast.
        /// </summary>
        private readonly HashMap<string, BaseController> unitStore = new HashMap<string, BaseController>();
        /// <summary>
        /// Company this controller works against. It starts as the session company, and
        /// ChangeCompany replaces it without touching the session.
        /// </summary>
        private Company currentCompany;

        /// <summary>
        /// Backing field of the virtual View property. It is protected, so subclasses that override
        /// View can read or set it directly.
        /// </summary>
        protected View view;
        private Model model;
        private Assistant assistant;

        /// <summary>
        /// Runs for every derived controller, including each one built by Get, GetTemporary,
        /// CreateTemporary or Create(Type). Each construction therefore reads the session company,
        /// reflects over the class attributes and fetches the full model list from the server.
        /// </summary>
        public BaseController()
        {
            // Assigned once here. A later session company change reaches this instance only
            // through ChangeSessionCompany, which sets CurrentCompany again.
            CurrentCompany = SessionCompany;

            AddAttributeIds(this);

            // Preload all models, faster make an own decision when it should
            // be loaded
            Models = Server.LookUp.AllModels();
        }

        /// <summary>
        /// When T is string and no default is given, the default becomes the empty string instead
        /// of null, so Logic.Arrays.CompressArray receives "" as the default. Convert.ChangeType of
        /// an empty string to string yields a string, so the cast to T succeeds. Other types pass
        /// their default unchanged.
        /// </summary>
        public void CompressArray<T>(T[] array, T defaultValue = default(T))
        {
            if(typeof(T) == typeof(string) && defaultValue == null)
            {
                defaultValue = (T)Convert.ChangeType(String.Empty, typeof(T));
            }
            Logic.Arrays.CompressArray(array, defaultValue);
        }

        /// <summary>
        /// For a plain string[] argument, overload resolution picks this non-generic overload over
        /// the generic one, which gives a fixed empty-string default. A call written as
        /// CleanUpArray&lt;string&gt;(array) instead passes null, because the generic overload does
        /// no string substitution.
        /// </summary>
        public void CleanUpArray(string[] array)
        {
            Logic.Arrays.CleanUpArray(array, string.Empty);
        }

        /// <summary>
        /// The default is passed through exactly as given. Unlike CompressArray&lt;T&gt; and
        /// CreateArray&lt;T&gt;, there is no empty-string substitution for strings.
        /// </summary>
        public void CleanUpArray<T>(T[] array, T defaultValue = default(T))
        {
            Logic.Arrays.CleanUpArray(array, defaultValue);
        }

        /// <summary>
        /// Non-generic string form, chosen for a string[] argument; it gives the same empty-string
        /// default that CompressArray&lt;T&gt; would substitute.
        /// </summary>
        public void CompressArray(string[] array)
        {
            Logic.Arrays.CompressArray(array, String.Empty);
        }

        /// <summary>
        /// Size and default are handed to Logic.Arrays.CreateArray. A string array created without
        /// a default gets "" as its fill value, as in CompressArray&lt;T&gt;.
        /// </summary>
        public T[] CreateArray<T>(int size, T defaultValue = default(T))
        {
            if(typeof(T) == typeof(string) && defaultValue == null)
            {
                defaultValue = (T)Convert.ChangeType(string.Empty, typeof(T));
            }
            return Logic.Arrays.CreateArray(size, defaultValue);
        }

        /// <summary>
        /// Compression and Base64 helpers pass straight through to Logic.Compression and
        /// Logic.Cryptography; their results and failure behaviour are those helpers'.
        /// </summary>
        protected string CompressString(string text)
        {
            return Logic.Compression.CompressString(text);
        }

        protected string DecompressString(string compressedText)
        {
            return Logic.Compression.DecompressString(compressedText);
        }

        protected string EncodeBase64(string str)
        {
            return Logic.Cryptography.EncodeBase64(str);
        }

        protected string DecodeBase64(string str)
        {
            return Logic.Cryptography.DecodeBase64(str);
        }

        /// <summary>
        /// The passphrase goes to Logic.Cryptography unchanged, and DecryptString needs the same
        /// passphrase to reverse EncryptString.
        /// </summary>
        protected string EncryptString(string message, string passphrase)
        {
            return Logic.Cryptography.EncryptString(message, passphrase);
        }

        protected string DecryptString(string message, string passphrase)
        {
            return Logic.Cryptography.DecryptString(message, passphrase);
        }

        /// <summary>
        /// Read from the session facade on every access; nothing is cached in this class.
        /// </summary>
        public String UserId
        {
            get
            {
                return Server.Session.UserId;
            }
        }

        /// <summary>
        /// Taken from CultureStore, not from the session facade.
        /// </summary>
        public CultureInfo UserCulture
        {
            get
            {
                return CultureStore.CurrentCulture;
            }
        }

        public String ApplicationPath
        {
            get
            {
                return Server.Base.ApplicationPath;
            }
        }

        public AppVersion Version
        {
            get
            {
                return Server.Base.Version;
            }
        }

        public App App
        {
            get
            {
                return Server.Base.App;
            }
        }

        /// <summary>
        /// The internal setter lets the constructor, and code in the same assembly, replace the
        /// list that the model lookups search.
        /// </summary>
        internal List<Model> Models
        {
            get
            {
                return this.models;
            }
            set
            {
                this.models = value;
            }
        }

        public int ModelId
        {
            get
            {
                return this.modelId;
            }
            set
            {
                this.modelId = value;
            }
        }

        public int ViewId
        {
            get
            {
                return this.viewId;
            }
            set
            {
                this.viewId = value;
            }
        }

        public int CodeId
        {
            get
            {
                return this.codeId;
            }
            set
            {
                this.codeId = value;
            }
        }

        public int AssistantId
        {
            get
            {
                return this.assistantId;
            }

            set
            {
                this.assistantId = value;
            }
        }

        public int TileId
        {
            get
            {
                return this.tileId;
            }
            set
            {
                this.tileId = value;
            }
        }

        /// <summary>
        /// Live read from the session. It can differ from CurrentCompany once ChangeCompany has
        /// run.
        /// </summary>
        public DataModel.Company SessionCompany
        {
            get
            {
                return Server.Session.Company;
            }
        }

        public DataModel.Company CurrentCompany
        {
            get
            {
                return this.currentCompany;
            }
            set
            {
                this.currentCompany = value;
            }
        }

        /// <summary>
        /// Session work date, read on every access. It is independent of the static Today and Now,
        /// which use the machine clock.
        /// </summary>
        public DateTime WorkDate
        {
            get
            {
                return Server.Session.WorkDate;
            }
        }

        /// <summary>
        /// Virtual, so subclasses can add behaviour around the protected view field.
        /// </summary>
        public virtual View View
        {
            get
            {
                return this.view;
            }
            set
            {
                this.view = value;
            }
        }

        public DataModel.Model Model
        {
            get
            {
                return this.model;
            }
            set
            {
                this.model = value;
            }
        }

        public DataModel.Assistant Assistant
        {
            get
            {
                return this.assistant;
            }
            set
            {
                this.assistant = value;
            }
        }

        public Guid SessionId
        {
            get
            {
                return Server.Session.SessionId;
            }
        }

        /// <summary>
        /// Asks Server.Action on every read whether email can be sent.
        /// </summary>
        public bool IsEmailAvailable
        {
            get
            {
                return Server.Action.EmailIsAvailable;
            }
        }

        public IScheduler Scheduler
        {
            get
            {
                return Server.Scheduler;
            }
        }

        public bool IsNull(object obj)
        {
            return obj == null;
        }

        /// <summary>
        /// Changes only this controller's company. An empty or null name falls back to the session
        /// company: the method calls itself once with that company's name and returns. If the
        /// session company has no name, the empty name goes to the lookup as is. Any null lookup
        /// result raises ControllerException.
        /// </summary>
        public void ChangeCompany(String companyName)
        {
            if (String.IsNullOrEmpty(companyName))
            {
                if (!String.IsNullOrEmpty(SessionCompany?.Name))
                {
                    this.ChangeCompany(this.SessionCompany.Name);
                    return;
                }
            }

            var comp = Server.LookUp.Company(companyName);

            if (comp == null)
            {
                throw new ControllerException("Company " + companyName + " could not be found.");

            }

            // Only the instance property changes here; SessionCompany and other controllers keep
            // their company.
            this.CurrentCompany = comp;
        }

        /// <summary>
        /// Changes the session company and then brings this controller into line with it. An empty
        /// or null name returns without changing anything, while an unknown name throws
        /// ControllerException.
        /// </summary>
        public void ChangeSessionCompany(String companyName)
        {
            if (String.IsNullOrEmpty(companyName))
            {
                return;
            }

            var comp = Server.LookUp.Company(companyName);

            if (comp == null)
            {
                throw new ControllerException("Company " + companyName + " could not be found.");
            }

            // The session changes first and CurrentCompany is then read back through
            // SessionCompany. Swapping the two steps would copy the old company.
            Server.Session.ChangeSessionCompany(comp);
            this.CurrentCompany = this.SessionCompany;
        }

        /// <summary>
        /// Blocks the calling thread for the given number of milliseconds.
        /// </summary>
        public void Wait(Int32 milliseconds)
        {
            Thread.Sleep(milliseconds);
        }

        /// <summary>
        /// Removes the child controller stored under that member name, so the next Get,
        /// GetTemporary or GetUsingPreviousRow from that member finds no entry. Model caches and
        /// extensions are not affected.
        /// </summary>
        public void Clear(String name)
        {
            unitStore.Remove(name);
        }

        /// <summary>
        /// Empty virtual hook for subclasses; nothing in this class calls it.
        /// </summary>
        public virtual void OnInit()
        {
        }

        /// <summary>
        /// Backup files are streamed. Every other file is checked and, for zip files, compressed by
        /// PrepareDownloadFile, then handed to DownloadFile. Both paths end by throwing
        /// ControllerExitException, so the method never returns normally.
        /// </summary>
        public void Download(DataModel.File file)
        {
            switch (file)
            {
                // Backup files bypass PrepareDownloadFile, so the null-data check and zip
                // compression do not apply to them.
                case BackupFile backupFile:
                    Server.Action.StreamFile(backupFile.Name,
                        stream =>
                        {
                            // StreamFile supplies the target stream to this callback and decides
                            // when the callback runs. Both the backup result and its stream are
                            // disposed after the copy.
                            using (var localFile = backupFile.Backup())
                            using (var memoryStream = localFile.ToStream())
                            {
                                memoryStream.CopyTo(stream);
                            }
                        });
                    break;
                default:
                    {
                        file = this.PrepareDownloadFile(file);

                        Server.Action.DownloadFile(file);

                        break;
                    }
            }

            throw new ControllerExitException();
        }
        /// <summary>
        /// Asks the client to refresh, then ends the run with ControllerExitException.
        /// </summary>
        public void Refresh()
        {
            Server.Action.Refresh();
            throw new ControllerExitException();
        }

        /// <summary>
        /// Uses the same preparation as Download's default branch but goes through
        /// DirectDownloadFile. Backup files get no streaming here. It ends with the exit exception.
        /// </summary>
        public void DirectDownload(DataModel.File file)
        {
            file = PrepareDownloadFile(file);

            Server.Action.DirectDownloadFile(file);

            throw new ControllerExitException();
        }

        /// <summary>
        /// Passes an empty collection as the attachments, so the server always receives a non-null
        /// attachment list.
        /// </summary>
        public void SendEmail(String recipientAddress, String recipientName, String header, String content)
        {
            Server.Action.SendEmail(recipientAddress, recipientName, header, content, []);
        }

        /// <summary>
        /// With only four arguments the call binds to the overload above. Through this params
        /// overload, omitted attachments arrive as an empty array.
        /// </summary>
        public void SendEmail(String recipientAddress, String recipientName, String header, String content, params DataModel.File[] attachments)
        {
            Server.Action.SendEmail(recipientAddress, recipientName, header, content, attachments);
        }

        public void SendEmail(DataModel.Mail mail)
        {
            Server.Action.SendEmail(mail);
        }

        /// <summary>
        /// Returns the Task created by Server.Task. The overload without a name passes null as the
        /// name.
        /// </summary>
        public Task StartBackgroundJob(string name, Action code)
        {
            return Server.Task.CreateBackground(name, code);
        }

        public Task StartBackgroundJob(Action code)
        {
            return Server.Task.CreateBackground(null, code);
        }

        /// <summary>
        /// Passes this controller as the event's source along with the arguments.
        /// </summary>
        public void PluginEvent(string name, params object[] arguments)
        {
            Server.Plugins.CallEvent(this, name, arguments);
        }

        /// <summary>
        /// Stores a temporary controller under the calling member's name and returns it cast to T.
        /// The InternalCreate argument is evaluated before AddIfNotExisting runs, on every call, so
        /// each call constructs a controller, with the constructor's server lookups, even when the
        /// name already has an entry.
        /// </summary>
        protected internal T GetTemporary<T>([CallerMemberName] string name = null) where T : ModelController, new()
        {
            // A null name happens only when a caller passes null explicitly, since
            // CallerMemberName fills it otherwise.
            if (name == null)
            {
                throw new ControllerException("Cannot call using null");
            }

            this.unitStore.AddIfNotExisting(name, this.InternalCreate<T>(true));

            return (T)this.unitStore[name];
        }

        /// <summary>
        /// Exactly the empty string ends the run through ControllerExitException without a message.
        /// Any other message becomes a ControllerValidationException. Formatting happens only when
        /// parameters are given, so literal braces without parameters pass unchanged; Error("Value
        /// {0} too big", 5) throws "Value 5 too big".
        /// </summary>
        protected virtual void Error(String message, params Object[] parameter)
        {
            if (message == String.Empty)
            {
                throw new ControllerExitException();
            }

            if (parameter != null && parameter.Length != 0)
            {
                message = String.Format(message, parameter);
            }

            throw new ControllerValidationException(message);
        }

        /// <summary>
        /// Searches the constructor-loaded list for the first model whose Name equals modelName
        /// with an exact, case-sensitive comparison. No match throws ControllerException naming the
        /// model.
        /// </summary>
        protected int GetModelIdByName(String modelName)
        {
            var item = this.Models.Find(x => x.Name == modelName);

            if (item == null)
            {
                throw new ControllerException("Cannot find Model '" + modelName + "'");
            }

            return item.Id;
        }

        /// <summary>
        /// Returns Localization, not Name, so passing the result to GetModelIdByName finds the
        /// model only where the two values are equal.
        /// </summary>
        protected string GetModelNameById(int modelId)
        {
            var item = Models.Find(x => x.Id == modelId);

            if (item == null)
            {
                throw new ControllerException($"Cannot find Model '{modelId}'");
            }

            return item.Localization;
        }

        /// <summary>
        /// Same search as GetModelNameById but returns the whole model; an unknown id throws
        /// ControllerException.
        /// </summary>
        protected Model GetModelById(int id)
        {
            var model = Models.Find(x => x.Id == id);

            if (model == null)
            {
                throw new ControllerException($"Cannot find Model '{id}'");
            }

            return model;
        }

        /// <summary>
        /// Builds a new instance of the type that the lookup maps the view id to, through its
        /// parameterless constructor. A type that is not a ModelController fails at the cast with
        /// InvalidCastException.
        /// </summary>
        protected ModelController GetViewById(int id)
        {
            return (ModelController)Activator.CreateInstance(
                       Server.LookUp.GetViewTypeById(id));
        }

        /// <summary>
        /// Ends the current transaction and opens a new one at once, so code after Commit still
        /// runs inside a transaction. If Commit throws, Begin is not reached.
        /// </summary>
        protected void Commit()
        {
            Server.Transaction.Commit();
            Server.Transaction.Begin();
        }

        /// <summary>
        /// Discards the changes made since the last Begin and opens a fresh transaction, in the
        /// same order as Commit.
        /// </summary>
        protected void Rollback()
        {
            Server.Transaction.Rollback();
            Server.Transaction.Begin();
        }

        /// <summary>
        /// Parses text into T for string, int, decimal, BigInteger, long, DateTime, Guid and bool;
        /// any other T throws ControllerException. Parse errors such as FormatException or
        /// OverflowException propagate unwrapped. Numeric and DateTime parsing uses the current
        /// culture: decimal "1,5" gives 1.5 where the comma is the decimal separator but 15 where
        /// it is a group separator.
        /// </summary>
        protected T Evaluate<T>(String value)
        {
            if (typeof(T) == typeof(string))
            {
                // Strings come back as given, null included. Going through object lets the code
                // convert to the generic T, which a direct cast from string would not allow.
                return (T)(object)value;
            }

            // Each branch boxes the parsed value and unboxes it as T. T equals the tested type
            // there, so the unboxing cast always succeeds.
            if (typeof(T) == typeof(int))
            {
                return (T)(object)int.Parse(value);
            }

            if (typeof(T) == typeof(decimal))
            {
                return (T)(object)decimal.Parse(value);
            }

            if (typeof(T) == typeof(BigInteger))
            {
                return (T)(object)BigInteger.Parse(value);
            }

            if (typeof(T) == typeof(long))
            {
                return (T)(object)long.Parse(value);
            }

            if (typeof(T) == typeof(DateTime))
            {
                return (T)(object)DateTime.Parse(value);
            }

            if (typeof(T) == typeof(Guid))
            {
                return (T)(object)Guid.Parse(value);
            }

            if (typeof(T) == typeof(bool))
            {
                return (T)(object)Boolean.Parse(value);
            }

            throw new ControllerException($"No Evaluate implementation for type {typeof(T)}");
        }

        /// <summary>
        /// Works like GetTemporary but does not mark the controller temporary, and T may be any
        /// BaseController. A new controller is still built on every call as the AddIfNotExisting
        /// argument.
        /// </summary>
        protected T Get<T>([CallerMemberName] string name = null) where T : BaseController, new()
        {
            if (name == null)
            {
                throw new ControllerException("Cannot call using null");
            }

            this.unitStore.AddIfNotExisting(name, this.InternalCreate<T>());

            return (T)this.unitStore[name];
        }

        /// <summary>
        /// A newly created controller is marked temporary and gets FromPreviousRow. Then, on every
        /// call, including calls that find an existing entry, each item of the controller's Row is
        /// overwritten with the value of the same Id in previousRow, so a reused controller carries
        /// the latest values.
        /// </summary>
        protected T GetUsingPreviousRow<T>(ModelDataRow previousRow, [CallerMemberName] string name = null) where T : ModelController, new()
        {
            if (name == null)
            {
                throw new ControllerException("Cannot call using null");
            }

            this.unitStore.AddIfNotExisting(name, this.InternalCreate<T>(true, previousRow));

            var controller = (T)this.unitStore[name];

            // Runs after the store lookup on purpose: skipping it would leave a reused controller
            // holding the values of whatever row it was first built from.
            foreach (var item in controller.Row.Items)
            {
                controller.Row[item.Id] = previousRow[item.Id];
            }

            return controller;
        }

        /// <summary>
        /// Same flow as the ModelDataRow overload, with the supplier's Reference row used both for
        /// creation and for the per-item copy.
        /// </summary>
        protected T GetUsingPreviousRow<T>(ModelController previousRowSupplier,
            [CallerMemberName] string name = null)
            where T : ModelController, new()
        {
            if (name == null)
            {
                throw new ControllerException("Cannot call using null");
            }

            this.unitStore.AddIfNotExisting(name,
                this.InternalCreate<T>(true, previousRowSupplier.Reference));

            var controller = (T)this.unitStore[name];

            foreach (var item in controller.Row.Items)
            {
                controller.Row[item.Id] = previousRowSupplier.Reference[item.Id];
            }

            return controller;
        }

        /// <summary>
        /// Stored in cacheStore, separate from unitStore, so one member can hold both a child
        /// controller and a model cache under the same name. Each cache receives this controller
        /// and the key. A new ModelCache is constructed on every call before AddIfNotExisting.
        /// </summary>
        protected ModelCache<T> GetModelCache<T>([CallerMemberName] string name = null)
            where T : ModelController, new()
        {
            if (name == null)
            {
                throw new ControllerException("Cannot call using null");
            }

            this.cacheStore.AddIfNotExisting(name, new ModelCache<T>(this, name));

            return (ModelCache<T>)this.cacheStore[name];
        }

        /// <summary>
        /// Plain new T(), with no temporary marking and nothing stored.
        /// </summary>
        [Obsolete("Create is deprecated. Please use default object construction (new) instead.")]
        protected T Create<T>() where T : BaseController, new()
        {
            return new T();
        }

        /// <summary>
        /// Checks that type is BaseController or derives from it, and throws a plain Exception
        /// otherwise. Activator then needs a parameterless constructor and a non-abstract type, so
        /// passing BaseController itself still fails.
        /// </summary>
        protected BaseController Create(Type type)
        {
            if (!typeof(BaseController).IsAssignableFrom(type))
            {
                throw new Exception("Create needs at least a base type of BaseController");
            }
            return (BaseController)Activator.CreateInstance(type);
        }

        /// <summary>
        /// Returns a new temporary controller on every call, without storing it anywhere.
        /// </summary>
        protected T CreateTemporary<T>() where T : ModelController, new()
        {
            return this.InternalCreate<T>(true);
        }

        [Obsolete("CreateUsingPreviousRow is deprecated. Please use default object construction (new) instead.")]
        protected T CreateUsingPreviousRow<T>(ModelDataRow previousRow) where T : ModelController, new()
        {
            // Marks the controller temporary before FromPreviousRow, in the same order as
            // InternalCreate. Unlike GetUsingPreviousRow, there is no per-item copy afterwards.
            var create = this.Create<T>();

            create.Temporary();
            create.FromPreviousRow(previousRow);

            return create;
        }

        [Obsolete("CreateUsingPreviousRow is deprecated. Please use default object construction (new) instead.")]
        protected T CreateUsingPreviousRow<T>(ModelController previousRowSupplier) where T : ModelController, new()
        {
            var create = this.Create<T>();

            create.Temporary();
            create.FromPreviousRow(previousRowSupplier);

            return create;
        }

        /// <summary>
        /// Uses this controller's CurrentCompany, not the session's. Temporary initialization runs
        /// only when asked, before Models is set. The model list is fetched fresh from the server
        /// rather than shared with this controller.
        /// </summary>
        protected ModelReference CreateReference(bool isTemporary = false)
        {
            var reference = new ModelReference();
            reference.CurrentCompany = CurrentCompany;
            if (isTemporary) reference.InitializeTemporaryModel();
            reference.Models = Server.LookUp.AllModels();

            return reference;
        }

        protected void Log(String message)
        {
            Server.Base.Log(message);
        }

        /// <summary>
        /// Calls ToString on the argument, so a null message throws NullReferenceException before
        /// anything is logged.
        /// </summary>
        protected void Log(object message)
        {
            Server.Base.Log(message.ToString());
        }

        /// <summary>
        /// Formats only when parameters are given, as Error does, then shows the text through
        /// Server.Action. It is virtual, so subclasses can redirect messages.
        /// </summary>
        protected virtual void Message(String text, params Object[] parameters)
        {
            if (parameters != null && parameters.Length != 0)
            {
                text = String.Format(text, parameters);
            }

            Server.Action.ShowMessage(text);
        }

        protected virtual void Message(object text)
        {
            Server.Action.ShowMessage(text.ToString());
        }

        /// <summary>
        /// Plain ToString, so culture-sensitive types format with the current culture and null
        /// throws.
        /// </summary>
        protected String Format(object value)
        {
            return value.ToString();
        }

        /// <summary>
        /// A controller counts as temporary when its TemporaryId is not Guid.Empty. Otherwise the
        /// exception names the table and the calling member, as in "Variable of model X is not
        /// temporary in Save()".
        /// </summary>
        protected void AssertTemporary(ModelController temporaryModelController, [CallerMemberName] string caller = null)
        {
            if (temporaryModelController.TemporaryId == Guid.Empty)
            {
                throw new ControllerException($"Variable of model {temporaryModelController.TableName} is not temporary in {caller}()");
            }
        }

        /// <summary>
        /// Looks up a public method by name on the runtime type and calls it with no arguments; an
        /// unknown name does nothing because of the null-conditional call. Exceptions thrown inside
        /// the called method arrive wrapped by reflection, and the inner one is rethrown, so
        /// callers see ControllerExitException or ControllerValidationException themselves.
        /// </summary>
        protected void Invoke(String methodName)
        {
            try
            {
                this.GetType().GetMethod(methodName)?.Invoke(this, []);
            }
            catch (Exception e)
            {
                if (e.InnerException != null)
                {
                    throw e.InnerException;
                }

                // Errors without an inner exception, such as an ambiguous overload name or a
                // method that needs parameters, are rethrown unchanged.
                throw;
            }
        }

        /// <summary>
        /// The wrapper is built first so that its ExtensionName can be read, and the gateway found
        /// under that name is then attached. The result is not stored.
        /// </summary>
        protected T CreateExtension<T>() where T : ExtensionWrapper, new()
        {
            var value = new T();

            value.Gateway = Server.Base.FindExtension(value.ExtensionName);

            return value;
        }

        /// <summary>
        /// Stored in extensionStore under the calling member's name. CreateExtension, with its
        /// FindExtension lookup, runs on every call as the argument.
        /// </summary>
        protected T GetExtension<T>([CallerMemberName] string name = null) where T : ExtensionWrapper, new()
        {
            if (name == null)
            {
                throw new ControllerException("Cannot call using null");
            }

            this.extensionStore.AddIfNotExisting(name, this.CreateExtension<T>());

            return (T)this.extensionStore[name];
        }

        /// <summary>
        /// Two overloads register synchronous code or code returning a Task with
        /// Server.Task.Create. Unlike StartBackgroundJob, no handle is returned.
        /// </summary>
        protected void StartTask(string name, Action code)
        {
            Server.Task.Create(name, code);
        }

        protected void StartTask(string name, Func<System.Threading.Tasks.Task> code)
        {
            Server.Task.Create(name, code);
        }

        /// <summary>
        /// Null text and zero progress are the defaults and are passed on unchanged.
        /// </summary>
        protected void UpdateTask(string text = null, decimal progress = 0)
        {
            Server.Task.Update(text, progress);
        }

        protected byte[] WebCallByte(string address, HttpMethod method = null, byte[] data = null,
            string headerName = null, string headerValue = null)
        {
            // The base is the address's scheme and host; its path and query become the endpoint,
            // so the address is requested as given.
            var uri = WebCallUri(address);
            // For an address with a scheme, a host and a non-default port, the base keeps all
            // three, including the port, and the endpoint holds the rest, for example
            // "/api/items?id=3".
            var webCall = new WebCallByte(uri.GetLeftPart(UriPartial.Authority));

            // At most one extra header. It is added only when a name is given, and its value may
            // be null.
            if (headerName != null)
            {
                webCall.AddHeader(headerName, headerValue);
            }

            return webCall.Call(uri.PathAndQuery, method, data);
        }

        /// <summary>
        /// Same split of base and endpoint as WebCallByte, with a string body and a string result.
        /// </summary>
        protected string WebCallString(string address, HttpMethod method = null, string data = null,
            string headerName = null, string headerValue = null)
        {
            var uri = WebCallUri(address);
            var webCall = new WebCallString(uri.GetLeftPart(UriPartial.Authority));

            if (headerName != null)
            {
                webCall.AddHeader(headerName, headerValue);
            }

            return webCall.Call(uri.PathAndQuery, method, data);
        }

        /// <summary>
        /// Same split again; the data object is sent and the response is returned as T through
        /// WebCallJson.
        /// </summary>
        protected T WebCallJson<T>(string address, HttpMethod method = null, object data = null,
            string headerName = null, string headerValue = null)
        {
            var uri = WebCallUri(address);
            var webCall = new WebCallJson(uri.GetLeftPart(UriPartial.Authority));

            if (headerName != null)
            {
                webCall.AddHeader(headerName, headerValue);
            }

            return webCall.Call<T>(uri.PathAndQuery, method, data);
        }

        /// <summary>
        /// The address of a web-call helper; a bad one is reported as ControllerException, as the
        /// web-call classes report it.
        /// </summary>
        private static Uri WebCallUri(string address)
        {
            try
            {
                // A relative or malformed address throws UriFormatException and is rethrown below
                // as ControllerException. A null address raises ArgumentNullException, which is
                // not caught here.
                return new Uri(address);
            }
            catch (UriFormatException error)
            {
                throw new ControllerException(error.Message, error);
            }
        }

        /// <summary>
        /// Ends the current controller run with ControllerExitException.
        /// </summary>
        protected void Exit()
        {
            throw new ControllerExitException();
        }

        /// <summary>
        /// The licensing calls pass through to Server.Licensing; the count for pay-per-use is
        /// passed unchanged.
        /// </summary>
        protected bool HasLicense(string licenseTag)
        {
            return Server.Licensing.HasLicense(licenseTag);
        }

        protected void UsePayPerUseLicense(string licenseTag, int count)
        {
            Server.Licensing.UsePayPerUseLicense(licenseTag, count);
        }

        protected LicenseInformationResult GetLicenseInformation()
        {
            return Server.Licensing.GetLicenseInformation();
        }

        /// <summary>
        /// HasPermission answers with a bool. What VerifyPermission does for a missing permission
        /// is decided by Server.Permission.
        /// </summary>
        protected bool HasPermission(string permission)
        {
            return Server.Permission.Has(permission);
        }

        protected void VerifyPermission(string permission)
        {
            Server.Permission.Verify(permission);
        }

        /// <summary>
        /// Rejects a null file or null Data with ControllerException. A ZipFile is replaced by the
        /// result of its Compress call, and other files come back unchanged.
        /// </summary>
        private DataModel.File PrepareDownloadFile(DataModel.File file)
        {
            if (file == null || file.Data == null)
            {
                throw new ControllerException("file is corrupt (data is null or file is null)");
            }

            if (file is ZipFile zipFile)
            {
                file = zipFile.Compress();
            }

            return file;
        }

        /// <summary>
        /// Temporary is applied before FromPreviousRow. Both apply only when the new object is a
        /// ModelController, so for other BaseController types the flags are ignored.
        /// </summary>
        private T InternalCreate<T>(bool temporary = false, ModelDataRow previousRow = null)
        where T : BaseController, new()
        {
            var value = new T();

            if (temporary)
            {
                if (value is ModelController controller)
                {
                    controller.Temporary();
                }
            }

            if (previousRow != null)
            {
                if (value is ModelController controller)
                {
                    controller.FromPreviousRow(previousRow);
                }
            }

            return value;
        }

        /// <summary>
        /// An id whose attribute is missing keeps its current value, which is 0 for a new
        /// controller. Attribute.GetCustomAttribute also searches base
        /// classes and throws AmbiguousMatchException when more than one matching attribute
        /// applies.
        /// </summary>
        private static void AddAttributeIds<T>(T unit) where T : BaseController
        {
            // Uses GetType(), the runtime type, so attributes on the concrete subclass count
            // rather than those of the static type T.
            var modelAttribute =
                (ModelAttribute)Attribute.GetCustomAttribute(
                                             unit.GetType(), typeof(ModelAttribute));
            if (modelAttribute != null)
            {
                unit.ModelId = modelAttribute.Id;
            }

            var viewAttribute =
                (ViewAttribute)Attribute.GetCustomAttribute(
                                            unit.GetType(), typeof(ViewAttribute));
            if (viewAttribute != null)
            {
                unit.ViewId = viewAttribute.Id;
            }

            var controllerAttribute =
                (ControllerAttribute)Attribute.GetCustomAttribute(
                                                  unit.GetType(), typeof(ControllerAttribute));
            if (controllerAttribute != null)
            {
                unit.CodeId = controllerAttribute.Id;
            }

            var assistantAttribute =
                (AssistantAttribute)Attribute.GetCustomAttribute(
                                               unit.GetType(), typeof(AssistantAttribute));
            if (assistantAttribute != null)
            {
                unit.AssistantId = assistantAttribute.Id;
            }

            var tileAttribute =
                (TileAttribute)Attribute.GetCustomAttribute(
                                          unit.GetType(), typeof(TileAttribute));
            if (tileAttribute != null)
            {
                unit.TileId = tileAttribute.Id;
            }
        }

        /// <summary>
        /// Selects a report by name and exports it through ExportModernReport. The file is returned
        /// without being downloaded.
        /// </summary>
        public DataModel.File ExportReport(ReportData data, string reportName, string filename = null)
        {
            return Server.Action.ExportModernReport(data, reportName, filename);
        }

        /// <summary>
        /// Exports and then calls Download, which throws ControllerExitException, so ShowReport
        /// never returns normally.
        /// </summary>
        public void ShowReport(ReportData data, string reportName, string filename = null)
        {
            var file = Server.Action.ExportModernReport(data, reportName, filename);
            Download(file);
        }
        
        /// <summary>
        /// The template overload goes through ExportDynamicReport instead of ExportModernReport.
        /// </summary>
        public DataModel.File ExportReport(ReportData data, ReportTemplate template, string filename = null)
        {
            return Server.Action.ExportDynamicReport(data, template, filename);
        }

        public void ShowReport(ReportData data, ReportTemplate template, string filename = null)
        {
            var file = Server.Action.ExportDynamicReport(data, template, filename);
            Download(file);
        }

        #region Dateising

        /// <summary>
        /// MinDate and MinTime are the same value, midnight on 1753-01-01, which is also the base
        /// date Time builds on, so MinTime equals Time().
        /// </summary>
        public static DateTime MinDate => SqlMinDateTime;
        public static DateTime MinTime => SqlMinDateTime;

        /// <summary>
        /// MaxDate is the last millisecond of year 9999, and MaxTime is the last millisecond of the
        /// base day.
        /// </summary>
        public static DateTime MaxDate => SqlMaxDateTime;
        public static DateTime MaxTime => SqlMaxTime;

        /// <summary>
        /// Machine-local clock values from DateTime, not the session's WorkDate.
        /// </summary>
        public static DateTime Today => DateTime.Today;
        public static DateTime Now => DateTime.Now;

        /// <summary>
        /// Both ends are inclusive, and a start after the end makes no calls. AddMonths clamps the
        /// day to the month's length, and the clamped day carries forward: a start on January 31 in
        /// a non-leap year visits February 28, then March 28 and April 28. The time of day is kept.
        /// </summary>
        protected void IterateDateByMonth(DateTime start, DateTime end, Action<DateTime> iteration)
        {
            for (DateTime current = start; current <= end; current = current.AddMonths(1))
            {
                iteration.Invoke(current);
            }
        }
        /// <summary>
        /// The start's time of day is kept, so when it is later than the end's, the last calendar
        /// day is skipped. A start at 10:00 on day 1 with an end at midnight on day 3 visits days 1
        /// and 2 only.
        /// </summary>
        protected void IterateDateByDay(DateTime start, DateTime end, Action<DateTime> iteration)
        {
            for (DateTime current = start; current <= end; current = current.AddDays(1))
            {
                iteration.Invoke(current);
            }
        }
        /// <summary>
        /// Drops the time of day and keeps day, month and year.
        /// </summary>
        protected DateTime Date(DateTime date)
        {
            return Date(date.Day, date.Month, date.Year);
        }

        /// <summary>
        /// The defaults give 1753-01-01, equal to MinDate. An impossible combination such as day 31
        /// in February throws ArgumentOutOfRangeException from the DateTime constructor.
        /// </summary>
        protected DateTime Date(int day = 1, int month = 1, int year = SQL_MIN_YEAR)
        {
            return new DateTime(year, month, day, 0, 0, 0);
        }

        /// <summary>
        /// Puts a time of day on the 1753-01-01 base date, so Time(14, 30) gives 14:30:00 on that
        /// day. Out-of-range parts throw ArgumentOutOfRangeException.
        /// </summary>
        protected DateTime Time(int hour = 0, int minute = 0, int second = 0, int millisecond = 0)
        {
            return new DateTime(SQL_MIN_YEAR, 1, 1, hour, minute, second, millisecond);
        }

        /// <summary>
        /// Moves the time of day onto the base date, so comparing two such values compares only
        /// their times.
        /// </summary>
        protected DateTime Time(DateTime time)
        {
            return Time(time.Hour, time.Minute, time.Second, time.Millisecond);
        }

        protected DateTime NormalDate(DateTime date)
        {
            return date; // The Compact Framework does not support normal date values.
        }

        protected Date Dt2Date(DateTime dt)
        {
            return TasmanDateTime.Dt2Date(dt);
        }

        /// <summary>
        /// Takes year, month and day from date and hour through millisecond from time. Ticks below
        /// a millisecond in time are dropped.
        /// </summary>
        protected DateTime CreateDateTime(DateTime date, DateTime time)
        {
            return new DateTime(date.Year, date.Month, date.Day,
                                time.Hour, time.Minute, time.Second, time.Millisecond);
        }

        /// <summary>
        /// A reference equal to default(DateTime) is replaced by Now, so a caller cannot use
        /// DateTime.MinValue itself as the reference.
        /// </summary>
        protected DateTime CalcDate(String dateExpression, DateTime reference = default)
        {
            if (reference == default(DateTime))
            {
                reference = Now;
            }
            // The expression is rewritten before Server.Calculation sees it: every '<' and '>' is
            // removed, and every uppercase L, J and T anywhere becomes C, Y and D. So "<LJ>"
            // reaches DateExpression as "CY". No replacement produces a letter that a later one
            // changes, so the order of the steps does not matter.
            dateExpression = dateExpression.Replace("<", string.Empty);
            dateExpression = dateExpression.Replace(">", string.Empty);
            dateExpression = dateExpression.Replace("L", "C");
            dateExpression = dateExpression.Replace("J", "Y");
            dateExpression = dateExpression.Replace("T", "D");

            return Server.Calculation.DateExpression(reference, dateExpression);
        }

        #endregion

        #region 'Datum' Functions

        /// <summary>
        /// Members up to the end of this region each forward to the TasmanDateTime member of
        /// matching name. Their DateTime, Date, int or string overloads are passed through
        /// unchanged, so results, ranges and failures come from TasmanDateTime.
        /// </summary>
        protected string TimeStamp()
        {
            return TasmanDateTime.Timestamp();
        }
        protected string TimeStamp(DateTime dateTime)
        {
            return TasmanDateTime.Timestamp(dateTime);
        }
        protected string TimeStamp(Date date, Time time)
        {
            return TasmanDateTime.Timestamp(date, time);
        }

        protected bool CheckDate(Date date)
        {
            return TasmanDateTime.CheckDate(date);
        }
        protected bool CheckDate(String date)
        {
            return TasmanDateTime.CheckDate(date);
        }

        protected Date Dmy2Date(int day, int month, int year)
        {
            return TasmanDateTime.Dmy2Date(day, month, year);
        }
        /// <summary>
        /// The what selector is passed through untouched, and TasmanDateTime decides which part it
        /// returns.
        /// </summary>
        protected int Date2Dmy(DateTime dt, int what)
        {
            return TasmanDateTime.Date2Dmy(dt, what);
        }
        protected int Date2Dmy(Date date, int what)
        {
            return TasmanDateTime.Date2Dmy(date, what);
        }

        protected int Date2Dwy(DateTime dt, int what)
        {
            return TasmanDateTime.Date2Dwy(dt, what);
        }
        protected int Date2Dwy(Date date, int what)
        {
            return TasmanDateTime.Date2Dwy(date, what);
        }

        protected string FormatDate(DateTime dt, string formatexpr)
        {
            return TasmanDateTime.FormatDate(dt, formatexpr);
        }
        protected string FormatDate(Date date, string formatexpr)
        {
            return TasmanDateTime.FormatDate(date, formatexpr);
        }

        protected Int32 Date2Int(DateTime dt)
        {
            return TasmanDateTime.Date2Int(dt);
        }
        protected Int32 Date2Int(Date date)
        {
            return TasmanDateTime.Date2Int(date);
        }
        protected string MonthText(DateTime dt)
        {
            return TasmanDateTime.MonthText(dt);
        }
        protected string MonthText(Date date)
        {
            return TasmanDateTime.MonthText(date);
        }
        protected string WeekDayText(DateTime dt)
        {
            return TasmanDateTime.WeekDayText(dt);
        }
        protected string WeekDayText(Date date)
        {
            return TasmanDateTime.WeekDayText(date);
        }

        /// <summary>
        /// These forward to the upper-case TasmanDateTime members, for example ANZ_TAGE_IM_JAHR,
        /// and accept a DateTime, a Date, an int year or a string year.
        /// </summary>
        protected Int32 AnzTageImJahr(DateTime dt)
        {
            return TasmanDateTime.ANZ_TAGE_IM_JAHR(dt);
        }
        protected Int32 AnzTageImJahr(Date date)
        {
            return TasmanDateTime.ANZ_TAGE_IM_JAHR(date);
        }
        protected Int32 AnzTageImJahr(Int32 year)
        {
            return TasmanDateTime.ANZ_TAGE_IM_JAHR(year);
        }
        protected Int32 AnzTageImJahr(string year)
        {
            return TasmanDateTime.ANZ_TAGE_IM_JAHR(year);
        }

        protected bool IstSchaltjahr(DateTime dt)
        {
            return TasmanDateTime.IST_SCHALTJAHR(dt);
        }
        protected bool IstSchaltjahr(Date date)
        {
            return TasmanDateTime.IST_SCHALTJAHR(date);
        }
        protected bool IstSchaltjahr(Int32 year)
        {
            return TasmanDateTime.IST_SCHALTJAHR(year);
        }
        protected bool IstSchaltjahr(string year)
        {
            return TasmanDateTime.IST_SCHALTJAHR(year);
        }

        protected Int32 TagImJahr(DateTime dt)
        {
            return TasmanDateTime.TAG_IM_JAHR(dt);
        }
        protected Int32 TagImJahr(Date date)
        {
            return TasmanDateTime.TAG_IM_JAHR(date);
        }
        protected Int32 TagImJahr(Int32 day, Int32 month, Int32 year)
        {
            return TasmanDateTime.TAG_IM_JAHR(day, month, year);
        }
        protected Int32 TagImJahr(string day, string month, string year)
        {
            return TasmanDateTime.TAG_IM_JAHR(day, month, year);
        }

        protected Int32 AnzSchaltJahre(DateTime dt)
        {
            return TasmanDateTime.ANZ_SCHALTJAHRE(dt);
        }
        protected Int32 AnzSchaltJahre(Date date)
        {
            return TasmanDateTime.ANZ_SCHALTJAHRE(date);
        }
        protected Int32 AnzSchaltJahre(Int32 year)
        {
            return TasmanDateTime.ANZ_SCHALTJAHRE(year);
        }
        protected Int32 AnzSchaltJahre(string year)
        {
            return TasmanDateTime.ANZ_SCHALTJAHRE(year);
        }

        protected Int32 AnzTageSeitNull(DateTime dt)
        {
            return TasmanDateTime.ANZTAGE_SEIT_NULL(dt);
        }
        protected Int32 AnzTageSeitNull(Date date)
        {
            return TasmanDateTime.ANZTAGE_SEIT_NULL(date);
        }
        protected Int32 AnzTageSeitNull(Int32 day, Int32 month, Int32 year)
        {
            return TasmanDateTime.ANZTAGE_SEIT_NULL(day, month, year);
        }
        protected Int32 AnzTageSeitNull(string day, string month, string year)
        {
            return TasmanDateTime.ANZTAGE_SEIT_NULL(day, month, year);
        }

        protected Int32 Quartal(DateTime dt)
        {
            return TasmanDateTime.Quartal(dt);
        }
        protected Int32 Quartal(Date date)
        {
            return TasmanDateTime.Quartal(date);
        }
        protected Int32 Quartal(Int32 month)
        {
            return TasmanDateTime.Quartal(month);
        }
        protected Int32 Quartal(string month)
        {
            return TasmanDateTime.Quartal(month);
        }

        protected Int32 Wochentag(DateTime dt)
        {
            return TasmanDateTime.Wochentag(dt);
        }
        protected Int32 Wochentag(Date date)
        {
            return TasmanDateTime.Wochentag(date);
        }
        protected Int32 Wochentag(Int32 day, Int32 month, Int32 year)
        {
            return TasmanDateTime.Wochentag(day, month, year);
        }
        protected Int32 Wochentag(string day, string month, string year)
        {
            return TasmanDateTime.Wochentag(day, month, year);
        }

        /// <summary>
        /// The time helpers forward to TasmanDateTime in the same way as the date helpers, with
        /// DateTime and Time overloads.
        /// </summary>
        protected Time Dt2Time(DateTime dt)
        {
            return TasmanDateTime.Dt2Time(dt);
        }
        protected bool CheckTime(Time time)
        {
            return TasmanDateTime.CheckTime(time);
        }
        protected bool CheckTime(String time)
        {
            return TasmanDateTime.CheckTime(time);
        }
        protected Int32 Time2Int(DateTime dt)
        {
            return TasmanDateTime.Time2Int(dt);
        }
        protected Int32 Time2Int(Time time)
        {
            return TasmanDateTime.Time2Int(time);
        }
        protected string FormatTime(DateTime dt, string formatexpr)
        {
            return TasmanDateTime.FormatTime(dt, formatexpr);
        }
        protected string FormatTime(Time time, string formatexpr)
        {
            return TasmanDateTime.FormatTime(time, formatexpr);
        }
        #endregion

        #region 'Debugger' Functions
        /// <summary>
        /// Forward to the static members of Debugger. DebugClose is static, so subclasses can call
        /// it without an instance.
        /// </summary>
        protected void DebugOpen(string sFileName, string sProductName, string sProductVersion)
        {
            Debugger.Open(sFileName, sProductName, sProductVersion);
        }

        protected void DebugAddFunction(DateTime dtStartTime, DateTime dtCallingTime, string sFunctionName, List<Debugger.DebuggerFunctionParameter> saParameter, string sReturnText)
        {
            Debugger.AddFunction(dtStartTime, dtCallingTime, sFunctionName, saParameter, sReturnText);
        }

        protected void DebugAddMessage(string sMsg)
        {
            Debugger.AddMessage(sMsg);
        }

        protected void DebugAddMessages(string[] saMsgs)
        {
            Debugger.AddMessages(saMsgs);
        }

        protected static void DebugClose()
        {
            Debugger.Close();
        }

        #endregion

        #region 'FileHandling' Functions

        /// <summary>
        /// The file helpers forward to FileHandling with paths exactly as given.
        /// </summary>
        protected string ReadTextFile(string pathtofile)
        {
            return FileHandling.ReadTextFile(pathtofile);
        }

        protected string[] ReadTextFileLines(string pathtofile, int beginatline = 0, int endatline = Int32.MaxValue)
        {
            return FileHandling.ReadTextFileLines(pathtofile, beginatline, endatline);
        }
        protected string ReadTextFileSingleLine(string pathtofile, int line)
        {
            return FileHandling.ReadTextFileSingleLine(pathtofile, line);
        }

        /// <summary>
        /// Comma is the default separator for reading and for writing CSV (see WriteCsvFile and
        /// AppendCsvLine).
        /// </summary>
        protected string[][] ReadCsvFile(string pathtofile, char seperator = ',')
        {
            return FileHandling.ReadCsvFile(pathtofile, seperator);
        }

        protected string[][] ReadFixedWidthFile(string pathtofile, bool columnwidths, params int[] columndata)
        {
            return FileHandling.ReadFixedWidthFile(pathtofile, columnwidths, columndata);
        }

        protected void WriteTextFile(string pathtofile, string content)
        {
            FileHandling.WriteTextFile(pathtofile, content);
        }

        protected void WriteTextFileLines(string pathtofile, IEnumerable<String> lines)
        {
            FileHandling.WriteTextFileLines(pathtofile, lines);
        }

        protected void AppendTextFile(string pathtofile, string content)
        {
            FileHandling.AppendTextFile(pathtofile, content);
        }

        protected void AppendTextFileLines(string pathtofile, IEnumerable<String> lines)
        {
            FileHandling.AppendTextFileLines(pathtofile, lines);
        }

        protected void WriteCsvFile(string pathtofile, IEnumerable<String[]> content, char seperator = ',')
        {
            FileHandling.WriteCsvFile(pathtofile, content, seperator);
        }

        protected void AppendCsvLine(string pathtofile, String[] line, char seperator = ',')
        {
            FileHandling.AppendCsvLine(pathtofile, line, seperator);
        }

        protected void WriteFixedWidthFile(string pathtofile, IEnumerable<String[]> content, int linelength, params int[] columnbegins)
        {
            FileHandling.WriteFixedWidthFile(pathtofile, content, linelength, columnbegins);
        }

        #endregion

        #region 'Global' Functions

        /// <summary>
        /// One-dimensional and two-dimensional overloads, both forwarding to
        /// TasmanArray.ResetArray.
        /// </summary>
        protected void ResetArray<T>(T[] array)
        {
            TasmanArray.ResetArray(array);
        }

        protected void ResetArray<T>(T[,] array)
        {
            TasmanArray.ResetArray(array);
        }

        /// <summary>
        /// The copy is made by Global.DeepCopy. ParseTextML and the language conversions below
        /// forward to Global as well.
        /// </summary>
        protected T DeepCopy<T>(T obj)
        {
            return Global.DeepCopy(obj);
        }

        protected string ParseTextML(string sTextML, Logic.LanguageCode lcLanguageCode)
        {
            return Global.ParseTextML(sTextML, lcLanguageCode);
        }

        protected Logic.LanguageCode LanguageFromString(string sLanguageCode)
        {
            return Global.LanguageFromString(sLanguageCode);
        }

        protected string LanguageToString(Logic.LanguageCode lLanguageCode)
        {
            return Global.LanguageToString(lLanguageCode);
        }

        #endregion


        #region User Messages

        /// <summary>
        ///     Returns the number of (non-resolved) warnings
        /// </summary>
        public int CountWarningMessages
        {
            // Each count property queries Server.UserMessage on every read. HasErrorOrWarnings and
            // CountMessages add these, so each of them issues several server calls.
            get
            {
                return Server.UserMessage.Count(UserMessageType.Warning);
            }
        }

        /// <summary>
        ///     Returns the number of (non-resolved) info messages
        /// </summary>
        public int CountInfoMessages
        {
            get
            {
                return Server.UserMessage.Count(UserMessageType.Info);
            }
        }

        /// <summary>
        ///     Returns the number of (non-resolved) errors
        /// </summary>
        public int CountErrorMessages
        {
            get
            {
                return Server.UserMessage.Count(UserMessageType.Error);
            }
        }

        /// <summary>
        ///     Returns the number of debug messages
        /// </summary>
        public int CountDebugMessages
        {
            get
            {
                return Server.UserMessage.Count(UserMessageType.Debug);
            }
        }

        /// <summary>
        ///     Returns true if there are non-resolved errors or warnings
        /// </summary>
        public bool HasErrorOrWarnings => this.CountErrorMessages + this.CountWarningMessages > 0;

        /// <summary>
        ///     Returns the number of (non-resolved) messages
        /// </summary>
        public int CountMessages => this.CountErrorMessages + this.CountWarningMessages + this.CountDebugMessages +
                                    this.CountInfoMessages;

        /// <summary>
        ///     DEPRECATED: Is not supported any more.
        /// </summary>
        public void ResetMessages()
        {
        }

        /// <summary>
        ///     Add new message to the global message queue
        /// </summary>
        public void UserMessageInfo(string code,
            string message,
            DateTime dateTime = new DateTime(),
            int viewId = 0,
            DataRow data = null,
            [CallerFilePath] string path = null,
            [CallerMemberName] string method = null,
            [CallerLineNumber] int line = 0)
        {
            // The default dateTime becomes the current time inside AddMessage. A viewId of 0
            // leaves the message unlinked to a view. The compiler fills path, member and line from
            // the call site, which later form the Sender.
            AddMessage(UserMessageType.Info, code, message, dateTime, viewId, data, path, method, line);
        }

        /// <summary>
        ///     Add new message to the global message queue
        /// </summary>
        public void UserMessageError(string code,
            string message,
            DateTime dateTime = new DateTime(),
            int viewId = 0,
            DataRow data = null,
            [CallerFilePath] string path = null,
            [CallerMemberName] string method = null,
            [CallerLineNumber] int line = 0)
        {
            AddMessage(UserMessageType.Error, code, message, dateTime, viewId, data, path, method, line);
        }

        /// <summary>
        ///     Add new message to the global message queue
        /// </summary>
        public void UserMessageWarning(string code,
            string message,
            DateTime dateTime = new DateTime(),
            int viewId = 0,
            DataRow data = null,
            [CallerFilePath] string path = null,
            [CallerMemberName] string method = null,
            [CallerLineNumber] int line = 0)
        {
            AddMessage(UserMessageType.Warning, code, message, dateTime, viewId, data, path, method, line);
        }

        /// <summary>
        ///     Add new message to the global message queue
        /// </summary>
        public void UserMessageError(string code,
            DateTime dateTime,
            string message,
            int viewId = 0,
            DataRow data = null,
            [CallerFilePath] string path = null,
            [CallerMemberName] string method = null,
            [CallerLineNumber] int line = 0)
        {
            // Takes its arguments in the order code, dateTime, message but otherwise reaches
            // AddMessage just like the other UserMessageError with a code.
            AddMessage(UserMessageType.Error, code, message, dateTime, viewId, data, path, method, line);
        }

        /// <summary>
        ///     Add new message to the global message queue
        /// </summary>
        public void UserMessageWarning(string code,
            DateTime dateTime,
            string message,
            int viewId = 0,
            DataRow data = null,
            [CallerFilePath] string path = null,
            [CallerMemberName] string method = null,
            [CallerLineNumber] int line = 0)
        {
            AddMessage(UserMessageType.Warning, code, message, dateTime, viewId, data, path, method, line);
        }

        /// <summary>
        ///     Add new message to the global message queue
        /// </summary>
        public void UserMessageDebug(string code,
            string message,
            DateTime dateTime = new DateTime(),
            int viewId = 0,
            DataRow data = null,
            [CallerFilePath] string path = null,
            [CallerMemberName] string method = null,
            [CallerLineNumber] int line = 0)
        {
            // The debug variant; CountDebugMessages counts these.
            AddMessage(UserMessageType.Debug, code, message, dateTime, viewId, data, path,
                method, line);
        }

        /// <summary>
        ///     Add new message to the global message queue
        /// </summary>
        public void UserMessageInfo(string message,
            [CallerFilePath] string path = null,
            [CallerMemberName] string method = null,
            [CallerLineNumber] int line = 0)
        {
            // The short overloads use an empty code, the current time, view id 0 and no row.
            AddMessage(UserMessageType.Info, string.Empty, message, Now, 0, null, path, method, line);
        }

        public void UserMessageDebug(string message,
            [CallerFilePath] string path = null,
            [CallerMemberName] string method = null,
            [CallerLineNumber] int line = 0)
        {
            AddMessage(UserMessageType.Debug, string.Empty, message, Now, 0, null, path, method, line);
        }

        public void UserMessageError(string message,
            [CallerFilePath] string path = null,
            [CallerMemberName] string method = null,
            [CallerLineNumber] int line = 0)
        {
            AddMessage(UserMessageType.Error, string.Empty, message, Now, 0, null, path, method, line);
        }

        public void UserMessageWarning(string message,
            [CallerFilePath] string path = null,
            [CallerMemberName] string method = null,
            [CallerLineNumber] int line = 0)
        {
            AddMessage(UserMessageType.Warning, string.Empty, message, Now, 0, null, path, method, line);
        }

        public void UserMessageInfo(string message,
            ModelController view,
            ModelController data,
            [CallerFilePath] string path = null,
            [CallerMemberName] string method = null,
            [CallerLineNumber] int line = 0)
        {
            // The view id comes from view.ViewId and the row from data.Row.ToDataRow(), so a null
            // view or data throws before AddMessage runs. ViewId is set from ViewAttribute, so a
            // view class without one gives 0 and an unlinked message.
            AddMessage(UserMessageType.Info, string.Empty, message, Now, view.ViewId, data.Row.ToDataRow(), path, method, line);
        }

        public void UserMessageDebug(string message,
            ModelController view,
            ModelController data,
            [CallerFilePath] string path = null,
            [CallerMemberName] string method = null,
            [CallerLineNumber] int line = 0)
        {
            AddMessage(UserMessageType.Debug, string.Empty, message, Now, view.ViewId, data.Row.ToDataRow(), path, method, line);
        }

        public void UserMessageWarning(string message,
            ModelController view,
            ModelController data,
            [CallerFilePath] string path = null,
            [CallerMemberName] string method = null,
            [CallerLineNumber] int line = 0)
        {
            AddMessage(UserMessageType.Warning, string.Empty, message, Now, view.ViewId, data.Row.ToDataRow(), path, method, line);
        }

        public void UserMessageError(string message,
            ModelController view,
            ModelController data,
            [CallerFilePath] string path = null,
            [CallerMemberName] string method = null,
            [CallerLineNumber] int line = 0)
        {
            AddMessage(UserMessageType.Error, string.Empty, message, Now, view.ViewId, data.Row.ToDataRow(), path, method, line);
        }

        /// <summary>
        ///     If errors are set, the last error added is returned as Text or
        ///     "Keine Fehler" otherwise
        /// </summary>
        public string GetLastUserMessageError()
        {
            // Checks the error count first, so GetLastError is called only when at least one error
            // exists. Otherwise the method returns the fixed text "Keine Fehler".
            if (this.CountErrorMessages > 0)
            {
                return Server.UserMessage.GetLastError().LocalizableText;
            }

            return "Keine Fehler";
        }

        /// <summary>
        ///     Returns the list of current user messages
        /// </summary>
        public List<UserMessage> GetAllCurrentUserMessages()
        {
            // Returns whatever list Server.UserMessage.GetAll provides.
            return Server.UserMessage.GetAll();
        }

        /// <summary>
        ///     Creates a new message and puts it into the repository.
        /// </summary>
        private void AddMessage(UserMessageType type,
            string code,
            string message,
            DateTime dateTime,
            int viewId,
            DataRow data,
            string path,
            string method,
            int line)
        {
            // A blank message falls back to the code, and when both are blank a plain Exception is
            // thrown. Code "E42" with an empty message stores "E42" as the text.
            if (string.IsNullOrWhiteSpace(message)) message = code;
            if (string.IsNullOrWhiteSpace(message))
                throw new Exception("Cannot add a user message without code and message content");

            // RelevantDateTime turns the default value or MinDate (1753-01-01) into the current
            // time, while TimeStamp always holds the current time. IsViewLinked is true for any
            // non-zero view id. CurrentCompany is this controller's company, not necessarily the
            // session's.
            var newMessage = new UserMessage
            {
                Type = type,
                Id = Guid.NewGuid(),
                Code = code,
                LocalizableText = message,
                IsViewLinked = viewId != 0,
                ViewId = viewId,
                Row = data,
                RelevantDateTime = dateTime == new DateTime() || dateTime == MinDate
                    ? DateTime.Now
                    : dateTime,
                TimeStamp = DateTime.Now,
                Sender = CreateSenderFromFilePath(path, method, line),
                CurrentCompany = CurrentCompany,
                LohnVersion = Version.ToString()
            };

            // The log line is written only after Add returns, so an Add that throws leaves no log
            // entry.
            Server.UserMessage.Add(newMessage);

            this.Log($"User Message: {type} - {message.LocalizeOrSubstitude()}");
        }

        /// <summary>
        ///     Builds the sender of a user message from the file path, method, and line
        ///     from which it was called.
        /// </summary>
        private string CreateSenderFromFilePath(string path, string method, int line)
        {
            return Path.GetFileNameWithoutExtension(path) + "." + method + ":" + line;
        }

        #endregion

        #region Reserved Names

        /// <summary>
        ///     Releases the given name if it is reserved.
        /// </summary>
        public void ReleaseName(string name)
        {
            // Releasing, checking and listing names are public and go to Server.NameReservation,
            // while reserving is protected.
            Server.NameReservation.ReleaseName(name);
        }

        /// <summary>
        ///     Returns true if the name is currenly reserved
        /// </summary>
        public bool IsNameReserved(string name)
        {
            return Server.NameReservation.IsNameReserved(name);
        }

        /// <summary>
        ///     Returns a list of all reserved names.
        /// </summary>
        public List<ReservedName> GetAllReservedNames()
        {
            return Server.NameReservation.GetAllReservedNames();
        }

        public ReservedName GetReservedName(string name)
        {
            return Server.NameReservation.GetReservedName(name);
        }

        /// <summary>
        ///     Reserves the given name
        /// </summary>
        /// <returns>Returns false if the name is already taken, true if reservation was successful</returns>
        protected bool ReserveName(string name)
        {
            return Server.NameReservation.ReserveName(name);
        }

        #endregion

        #region Notification

        /// <summary>
        ///     Sends a notification to the user specified. Messages will be displayed as they come in and must be cleared by the user.
        /// </summary>
        /// <param name="username">The Username this message should be sent to</param>
        /// <param name="message">The message to show</param>
        /// <param name="notShowAfter">Defines a datetime, until the message should be shown to the user (must not be another date). Defaults to infinity</param>
        public void SendNotification(string username, string message, DateTime notShowAfter = new DateTime())
        {
            // Int32.MinValue with a null row marks a notification that opens no view.
            AddNotification(username, message, Int32.MinValue, null, notShowAfter, false);
        }

        /// <summary>
        ///     Sends a notification to the user group specified. Messages will be displayed as they come in and must be cleared by the user.
        /// </summary>
        /// <param name="username">The Username this message should be sent to</param>
        /// <param name="message">The message to show</param>
        /// <param name="viewId">The view to open when the user clicks on the notification message</param>
        /// <param name="dataRow">The ModelDataRow to place into the BUFFER field of the target view</param>
        /// <param name="notShowAfter">Defines a datetime, until the message should be shown to the user (must not be another date). Defaults to infinity</param>
        public void SendNotification(string username, String message, int viewId, DataRow dataRow, DateTime notShowAfter = new DateTime())
        {
            AddNotification(username, message, viewId, dataRow, notShowAfter, false);
        }

        /// <summary>
        ///     Sends a notification to all users. Messages will be displayed as they come in and must be cleared by every user.
        /// </summary>
        /// <param name="message">The message to show</param>
        /// <param name="notShowAfter">Defines a datetime, until the message should be shown to the user (must not be another date). Defaults to infinity</param>
        public void SendGlobalNotification(string message, DateTime notShowAfter = new DateTime())
        {
            // A global notification without a view uses the user name "Global".
            AddNotification("Global", message, Int32.MinValue, null, notShowAfter, true);
        }

        /// <summary>
        ///    Sends a notification to all users. Messages will be displayed as they come in and must be cleared by every user.
        /// </summary>
        /// <param name="message">The message to show</param>
        /// <param name="viewId">The view to open when the user clicks on the notification message</param>
        /// <param name="dataRow">The ModelDataRow to place into the BUFFER field of the target view</param>
        /// <param name="notShowAfter">Defines a datetime, until the message should be shown to the user (must not be another date). Defaults to infinity</param>
        public void SendGlobalNotification(string message, int viewId, DataRow dataRow, DateTime notShowAfter = new DateTime())
        {
            // A global notification with a view is sent with an empty user name. Both global forms
            // set isGlobal.
            AddNotification("", message, viewId, dataRow, notShowAfter, true);

        }

        /// <summary>
        ///     Clears all notifications, including global ones if specified.
        /// </summary>
        /// <param name="includeGlobalNotification">Wether or not to clear all global notifications</param>
        public void ClearAllNotifications(bool includeGlobalNotification)
        {
            // The clear calls forward to Server.Notification; the flag decides whether global
            // notifications are cleared too.
            Server.Notification.ClearAllNotifications(includeGlobalNotification);
        }

        /// <summary>
        ///     Clears all notifications for the specified user.
        /// </summary>
        public void ClearNotifications(string user)
        {
            Server.Notification.ClearNotifications(user);
        }

        /// <summary>
        ///     Clears the global notification.
        /// </summary>
        public void ClearGlobalNotification()
        {
            Server.Notification.ClearGlobalNotification();
        }

        private void AddNotification(string user, string message, int viewId, DataRow dataRow, DateTime notShowAfter, bool isGlobal)
        {
            // A blank message throws a plain Exception. The stored text is prefixed with the local
            // time in the pattern "[dd.MM.yyyy HH:mm]: ", so "Done" is stored with that prefix in
            // front.
            if (string.IsNullOrWhiteSpace(message))
                throw new Exception("Cannot send a notification without a message.");

            message = $"[{DateTime.Now:dd.MM.yyyy HH:mm}]: {message}";

            // The default notShowAfter is mapped to DateTime.MinValue. new DateTime() equals
            // DateTime.MinValue, so the value passed on is the same either way.
            Server.Notification.AddNotification(new Notification
                {
                    Message = message,
                    Username = user,
                    ViewId = viewId,
                    DataRow = dataRow,
                    NotShowAfter = notShowAfter == new DateTime() ? DateTime.MinValue : notShowAfter,
                    IsGlobal = isGlobal
                }
            );
            // The log entry names all users for a global notification and the given user
            // otherwise, and it shows the message with its time prefix.
            string who = isGlobal ? "alle Users " : "User " + user + " ";
            Log($"Notification [{message}] an " + who + "gesendet");
        }
        #endregion

        #region 'Math' Functions
        /// <summary>
        /// Computes floor(log10(n) + 1): 7 gives floor(1.85) = 1, 100 gives floor(3) = 3, and 999
        /// gives floor(3.9996) = 3.
        /// </summary>
        public int DigitCount(int number)
        {
            return (int)Math.Floor(Math.Log10(number) + 1);
        }

        /// <summary>
        /// Peels off the last digit with % 10 and / 10, then reverses the list. 1203 collects 3, 0,
        /// 2, 1 and returns 1, 2, 0, 3. Zero or a negative number never enters the loop and gives
        /// an empty list.
        /// </summary>
        public IEnumerable<int> GetDigits(int source)
        {
            var digits = new List<int>();

            while (source > 0)
            {
                var digit = source % 10;
                source /= 10;
                digits.Add(digit);
            }

            digits.Reverse();

            return digits;
        }

        /// <summary>
        /// The rounding, Abs, Power, Mod and Div helpers all forward to Numeric. The precision and
        /// direction arguments, and the handling of negative operands, follow Numeric.
        /// </summary>
        protected Decimal Round(Decimal number)
        {
            return Numeric.Round(number);
        }

        protected Decimal Round(Decimal number, Decimal precision)
        {
            return Numeric.Round(number, precision);
        }

        protected Decimal Round(Decimal number, Decimal precision, string direction)
        {
            return Numeric.Round(number, precision, direction);
        }

        protected float Abs(float number)
        {
            return Numeric.Abs(number);
        }

        protected Decimal Abs(Decimal number)
        {
            return Numeric.Abs(number);
        }

        protected int Abs(int number)
        {
            return Numeric.Abs(number);
        }

        protected uint Abs(uint number)
        {
            return Numeric.Abs(number);
        }

        protected long Abs(long number)
        {
            return Numeric.Abs(number);
        }

        protected ulong Abs(ulong number)
        {
            return Numeric.Abs(number);
        }

        protected ushort Abs(ushort number)
        {
            return Numeric.Abs(number);
        }

        protected Decimal Power(Decimal number, Decimal power)
        {
            return Numeric.Power(number, power);
        }

        protected int Mod(int number, int dividedbynumber)
        {
            return Numeric.Mod(number, dividedbynumber);
        }

        protected int Div(int number, int dividedbynumber)
        {
            return Numeric.Div(number, dividedbynumber);
        }

        protected string DecimalPlacesNoRounding(Decimal d, int decimalPlaces)
        {
            // The integer part is cut off before formatting and leading zeros are trimmed. 3.14159
            // and 3.146 with two places give ".14", with the culture's decimal separator. Negative
            // input keeps its sign, as in "-0.14", because the trim stops at '-'.
            Decimal integerPart = Math.Truncate(d);
            d = d - integerPart;
            // Tracing 3.146 with two places: the fraction 0.146 is scaled by Power(10, 2) to 14.6,
            // truncated to 14 and scaled back to 0.14. "N2" then formats it as "0.14", which the
            // trim turns into ".14".
            d = d * Power(10, decimalPlaces);
            d = Math.Truncate(d);
            d = d / Power(10, decimalPlaces);

            return string.Format("{0:N" + Math.Abs(decimalPlaces) + "}", d).TrimStart('0');
        }
        #endregion

        #region 'OperatingSystemUtil' Functions

        /// <summary>
        /// The separator comes from OperatingSystemUtil.
        /// </summary>
        protected String GetPathSeperator()
        {
            return OperatingSystemUtil.GetPathSeperator();
        }

        #endregion

        #region 'TasmanString' Functions

        /// <summary>
        /// The string helpers in this region forward to TasmanString with their arguments
        /// unchanged.
        /// </summary>
        protected bool IsNumeric(string str)
        {
            return TasmanString.IsNumeric(str);
        }

        protected string StrSubStNo(string str, params string[] parameters)
        {
            return TasmanString.StrSubStNo(str, parameters);
        }

        protected Int32 StrPos(string str, string substr)
        {
            return TasmanString.StrPos(str, substr);
        }

        protected Int32 StrLen(string str)
        {
            return TasmanString.StrLen(str);
        }

        /// <summary>
        /// The step defaults to 1. The obsolete IncStr overloads call the same TasmanString method
        /// with the same arguments.
        /// </summary>
        protected string IncreaseNumberInText(String text)
        {
            return TasmanString.IncreaseNumberInText(text, 1);
        }

        protected string IncreaseNumberInText(String text, Int32 increasement)
        {
            return TasmanString.IncreaseNumberInText(text, increasement);
        }

        [Obsolete("IncStr is deprecated. Please use IncreaseNumberInText instead.")]
        protected String IncStr(String str)
        {
            return TasmanString.IncreaseNumberInText(str, 1);
        }

        [Obsolete("IncStr is deprecated. Please use IncreaseNumberInText instead.")]
        protected String IncStr(String str, Int32 number)
        {
            return TasmanString.IncreaseNumberInText(str, number);
        }

        /// <summary>
        /// The length defaults to Int32.MaxValue, and TasmanString decides how a length beyond the
        /// string's end is handled.
        /// </summary>
        protected String CopyStr(String str, Int32 pos, Int32 length = Int32.MaxValue)
        {
            return TasmanString.CopyStr(str, pos, length);
        }

        /// <summary>
        /// A single space is the default fill string.
        /// </summary>
        protected String PadStr(String str, Int32 length, String fillcharacter = " ")
        {
            return TasmanString.PadStr(str, length, fillcharacter);
        }

        /// <summary>
        /// The one-, two- and three-argument forms map to the TasmanString.DelChr overloads with
        /// the same arguments.
        /// </summary>
        protected String DelChr(String str)
        {
            return TasmanString.DelChr(str);
        }

        protected String DelChr(String str, String where)
        {
            return TasmanString.DelChr(str, where);
        }

        protected String DelChr(String str, String where, String which)
        {
            return TasmanString.DelChr(str, where, which);
        }

        protected string DeleteAllCharacters(string text, String characters)
        {
            return TasmanString.DeleteAllCharacters(text, characters);
        }

        protected Int32 StrChecksum(String str, String weightstr)
        {
            return TasmanString.StrChecksum(str, weightstr);
        }

        /// <summary>
        /// The overload without a modulus leaves the modulus choice to TasmanString.StrChecksum.
        /// </summary>
        protected Int32 StrChecksum(String str, String weightstr, Int32 modulus)
        {
            return TasmanString.StrChecksum(str, weightstr, modulus);
        }

        protected String ConvertStr(String str, String fromchars, String tochars)
        {
            return TasmanString.ConvertStr(str, fromchars, tochars);
        }

        protected String Lowercase(String str)
        {
            return TasmanString.Lowercase(str);
        }

        protected String Uppercase(String str)
        {
            return TasmanString.Uppercase(str);
        }

        /// <summary>
        /// The number and comma-separated string go to TasmanString.SelectStr unchanged.
        /// </summary>
        protected string SelectStr(Int32 number, String commastr)
        {
            return TasmanString.SelectStr(number, commastr);
        }

        protected string DelStr(string str, Int32 position)
        {
            return TasmanString.DelStr(str, position);
        }

        protected string DelStr(string str, Int32 position, Int32 length)
        {
            return TasmanString.DelStr(str, position, length);
        }

        /// <summary>
        /// The position is passed unchanged, so its base and range are those of
        /// TasmanString.InsStr, as for DelStr above.
        /// </summary>
        protected string InsStr(string str, string substr, Int32 position)
        {
            return TasmanString.InsStr(str, substr, position);
        }

        #endregion
    }
}
