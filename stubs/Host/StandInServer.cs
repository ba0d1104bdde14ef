// Stand-in of the application server, which is not part of this repository: it fills Server.*
// and DataTypes.Processor so that the library's own code runs. The database, file storage and
// calculations are in StandInDatabase.cs, the user-facing actions in StandInAction.cs.
using System.Globalization;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Cysaria.Tasman.Api.Attributes;
using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.Controllers.Rest;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Exceptions;
using Cysaria.Tasman.Api.Logic;
using Cysaria.Tasman.Api.ServerInterfaces;
using Cysaria.Tasman.Api.SystemModels;
using Cysaria.Tasman.Api.Util;
using Task = System.Threading.Tasks.Task;

namespace Host;

public partial class StandInServer : IBaseInterface, ISessionInterface, ILookUpInterface, IUserMessageInterface,
    INotificationInterface, INameReservationInterface, IEventInterface, IPluginInterface, IPermissionInterface,
    ITokenInterface, ILicensingInterface, ITaskInterface, ITransactionInterface, IDatabaseUtilInterface
{
    private readonly StandInSettings settings;
    private readonly List<Model> models = [];
    internal List<View> Views { get; } = [];
    private readonly List<Assistant> assistants = [];
    private readonly List<Company> companies;
    private readonly UserMessageList userMessages = new();
    private readonly Dictionary<string, ReservedName> reservedNames = [];
    private readonly Dictionary<string, long> increments = [];
    private readonly Queue<Func<Task>> taskQueue = new();
    private readonly List<Action> undoLog = [];
    private bool runningTasks;
    private long timestamp = DateTime.Now.Ticks;

    public List<string> LogLines { get; } = [];
    public List<string> ErrorLogLines { get; } = [];
    public List<GlobalEvent> Events { get; } = [];
    public List<Notification> Notifications { get; } = [];
    public List<string> Tasks { get; } = [];
    public (string Text, decimal Progress) TaskProgress { get; private set; }
    public List<Tile> Tiles { get; } = [];
    public AppController AppController { get; private set; }

    private StandInServer(string definitionsFolder, StandInSettings settings)
    {
        this.settings = settings;
        ApplicationPath = definitionsFolder;
        companies = settings.Companies.Select((name, i) => new Company { Id = i + 1, Name = name }).ToList();
        foreach (var path in System.IO.Directory.GetFiles(definitionsFolder, "*.xml").Order())
        {
            ReadDefinitions(path);
        }

        App ??= new App();
        models.AddRange(SystemModel.Models);
        Company = FindCompany(App.DefaultCompany) ?? companies[0];
    }

    /// <summary>
    /// Reads the definitions, fills Server.*, registers the data types, declares the session's
    /// language and runs the application's AppController.OnLoad.
    /// </summary>
    public static StandInServer Start(string definitionsFolder, StandInSettings settings = null)
    {
        var server = new StandInServer(definitionsFolder, settings ?? new StandInSettings());
        StandInDataType.RegisterAll();
        DeclareLanguage(server.Language);
        Global.Instance.Globallanguage = Global.LanguageFromString(server.Language.ThreeLetterWindowsLanguageName);
        Server.Base = server;
        Server.Session = server;
        Server.LookUp = server;
        Server.UserMessage = server;
        Server.Notification = server;
        Server.NameReservation = server;
        Server.Event = server;
        Server.Plugins = server;
        Server.Permission = server;
        Server.Token = server;
        Server.Licensing = server;
        Server.Task = server;
        Server.Transaction = server;
        Server.DatabaseUtil = server;
        Server.Filter = new StandInFilter();
        Server.Scheduler = new StandInScheduler(server.Language);
        server.StartParts();
        server.StartRest();
        server.Begin();

        var appType = ApplicationTypes().FirstOrDefault(t => t.IsSubclassOf(typeof(AppController)) && !t.IsAbstract);
        if (appType != null)
        {
            server.AppController = (AppController)Activator.CreateInstance(appType);
            appType.GetMethod("OnLoad")?.Invoke(server.AppController, []);
        }

        return server;
    }

    private CultureInfo Language => CultureInfo.GetCultureInfo(settings.Language);

    /// <summary>
    /// Declares the session's language for this thread, its culture and the library's CultureStore
    /// alike, as the server runs the application's code in it on every thread it starts.
    /// </summary>
    internal static void DeclareLanguage(CultureInfo language)
    {
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = language;
        CultureStore.DeclareUserLanguage(language);
    }

    /// <summary>Parts 2 and 3 of the stand-in hook in here, and the REST host.</summary>
    partial void StartParts();

    partial void StartRest();

    private void ReadDefinitions(string path)
    {
        var root = new XmlDocument();
        root.Load(path);
        var name = root.DocumentElement!.Name;
        switch (name)
        {
            case "App": App = Read<App>(path, name); break;
            case "Model" or "Models": models.AddRange(ReadAll<Model>(path, name)); break;
            case "View" or "Views": Views.AddRange(ReadAll<View>(path, name)); break;
            case "Assistant" or "Assistants": assistants.AddRange(ReadAll<Assistant>(path, name)); break;
            case "Tile" or "Tiles": Tiles.AddRange(ReadAll<Tile>(path, name)); break;
        }
    }

    private static List<T> ReadAll<T>(string path, string rootName) =>
        rootName.EndsWith('s') ? Read<List<T>>(path, rootName) : [Read<T>(path, rootName)];

    private static T Read<T>(string path, string rootName)
    {
        using var stream = System.IO.File.OpenRead(path);
        return (T)new XmlSerializer(typeof(T), new XmlRootAttribute(rootName)).Deserialize(stream)!;
    }

    /// <summary>The types of the loaded assemblies, where applications are found.</summary>
    public static IEnumerable<Type> ApplicationTypes() =>
        AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a =>
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null)!; }
        });

    private static Type FindType<TBase, TAttribute>(Func<TAttribute, bool> match) where TAttribute : Attribute =>
        ApplicationTypes().FirstOrDefault(t => t.IsSubclassOf(typeof(TBase)) && !t.IsAbstract
                                               && t.GetCustomAttribute<TAttribute>() is { } a && match(a));

    #region IBaseInterface

    public AppVersion Version => App.Version ?? new AppVersion();
    public string ApplicationPath { get; }
    public App App { get; private set; }

    public void Log(string message)
    {
        LogLines.Add(message);
        Console.WriteLine(message);
    }

    public void ErrorLog(string message)
    {
        ErrorLogLines.Add(message);
        Console.Error.WriteLine(message);
    }

    public void CallMethodInModelController(string methodName, int modelId)
    {
        var type = FindType<ModelController, ModelAttribute>(a => a.Id == modelId)
                   ?? throw new ControllerException($"No controller of model {modelId}");
        var controller = Activator.CreateInstance(type);
        try
        {
            type.GetMethod(methodName)!.Invoke(controller, []);
        }
        catch (TargetInvocationException e)
        {
            throw e.InnerException!;
        }
    }

    public Type FindExtension(string name) =>
        ApplicationTypes().FirstOrDefault(t => t.FullName == name) ?? ApplicationTypes().FirstOrDefault(t => t.Name == name);

    #endregion

    #region ISessionInterface

    public string UserId => settings.UserId;
    public Guid SessionId { get; } = Guid.NewGuid();
    public Company Company { get; private set; }
    public DateTime WorkDate => settings.WorkDate ?? DateTime.Today;
    public void ChangeSessionCompany(Company company) => Company = company;

    #endregion

    #region ILookUpInterface

    public View View(int id) => Views.Find(v => v.Id == id);
    Company ILookUpInterface.Company(string name) => FindCompany(name);
    private Company FindCompany(string name) => companies.Find(c => c.Name == name);
    public Model Model(int id) => models.Find(m => m.Id == id);
    public Assistant Assistant(int id) => assistants.Find(a => a.Id == id);
    public List<Model> AllModels() => models;
    public Type GetViewTypeById(int id) => FindType<ModelController, ViewAttribute>(a => a.Id == id);

    /// <summary>Adds a company, as a restore with CreateCompanies does.</summary>
    public Company AddCompany(string name)
    {
        var company = FindCompany(name);
        if (company == null)
        {
            companies.Add(company = new Company { Id = companies.Count + 1, Name = name });
        }

        return company;
    }

    #endregion

    #region IUserMessageInterface

    public int Count(UserMessageType type) => userMessages.Count(type);
    public void Clear() => userMessages.Clear();
    public UserMessage GetLastError() => userMessages.Messages.LastOrDefault(m => m.Type == UserMessageType.Error);
    public List<UserMessage> GetAll() => userMessages.Messages.ToList();
    public void Add(UserMessage message) => userMessages.Add(message);

    #endregion

    #region INotificationInterface

    public void AddNotification(Notification notification) => Notifications.Add(notification);

    public void ClearAllNotifications(bool includeGlobalNotification) =>
        Notifications.RemoveAll(n => includeGlobalNotification || !n.IsGlobal);

    public void ClearNotifications(string user) => Notifications.RemoveAll(n => !n.IsGlobal && n.Username == user);
    public void ClearGlobalNotification() => Notifications.RemoveAll(n => n.IsGlobal);

    #endregion

    #region INameReservationInterface

    public bool ReserveName(string name) => reservedNames.TryAdd(name, new ReservedName { Name = name, User = UserId });
    public void ReleaseName(string name) => reservedNames.Remove(name);
    public bool IsNameReserved(string name) => reservedNames.ContainsKey(name);
    public List<ReservedName> GetAllReservedNames() => reservedNames.Values.ToList();
    public ReservedName GetReservedName(string name) => reservedNames.GetValueOrDefault(name);

    #endregion

    #region IEventInterface

    public void OnGlobalModify(DataRow row, Model model, DataRow reference, int modifiedPropertyId,
        Company currentCompany, string[] projection, bool fromUser = true, bool temporary = false) =>
        AddEvent(row, model, reference, modifiedPropertyId, currentCompany, fromUser, temporary);

    public void OnGlobalDelete(DataRow row, Model model, Company currentCompany, bool fromUser = true, bool temporary = false) =>
        AddEvent(row, model, null, 0, currentCompany, fromUser, temporary);

    public void OnGlobalInsert(DataRow row, Model model, Company currentCompany, bool fromUser = true, bool temporary = false) =>
        AddEvent(row, model, null, 0, currentCompany, fromUser, temporary);

    public void OnGlobalRename(DataRow row, Model model, DataRow reference, Company currentCompany,
        bool fromUser = true, bool temporary = false) =>
        AddEvent(row, model, reference, 0, currentCompany, fromUser, temporary);

    private void AddEvent(DataRow row, Model model, DataRow reference, int propertyId, Company company, bool fromUser,
        bool temporary) =>
        Events.Add(new GlobalEvent
        {
            Row = row, Model = model, Reference = reference, ModifiedPropertyId = propertyId,
            CompanyName = company?.Name, IsUserAction = fromUser, IsTemporary = temporary
        });

    #endregion

    #region IPluginInterface

    public void CallEvent(BaseController caller, string name, params object[] arguments)
    {
        foreach (var type in ApplicationTypes().Where(t => t.IsSubclassOf(typeof(PluginController))
                                                           && t.GetCustomAttribute<PluginAttribute>() != null))
        {
            foreach (var method in type.GetMethods().Where(m => m.GetCustomAttribute<EventAttribute>()?.Name == name))
            {
                try
                {
                    method.Invoke(Activator.CreateInstance(type), arguments);
                }
                catch (TargetInvocationException e)
                {
                    throw e.InnerException!;
                }

                if (arguments.OfType<PluginEvent>().Any(e => e.IsConsumed || e.IsCancelled))
                {
                    return;
                }
            }
        }
    }

    #endregion

    #region IPermissionInterface and ITokenInterface

    public bool Has(string permission) => settings.Permissions.Contains(permission);

    public void Verify(string permission)
    {
        if (!Has(permission))
        {
            throw new ControllerException($"Missing permission {permission}");
        }
    }

    public void Validate(string token)
    {
        if (!settings.Tokens.ContainsKey(token))
        {
            throw new RestException("Token invalid");
        }
    }

    public void Validate(string userName, string token)
    {
        if (settings.Tokens.GetValueOrDefault(token) != userName)
        {
            throw new RestException("Token invalid");
        }
    }

    #endregion

    #region ILicensingInterface: a licence server that always refuses

    public bool HasLicense(string licenseTag) => false;

    public void UsePayPerUseLicense(string licenseTag, int count) =>
        throw new ControllerException($"No licence {licenseTag}");

    public LicenseInformationResult GetLicenseInformation() => new() { Licenses = [], LicensePackages = [] };
    public void InitializeLicense() => throw new NotSupportedException();
    public bool CheckServerDirectoryForLicenseFile() => throw new NotSupportedException();
    public void RegisterLicenseManager() => throw new NotSupportedException();

    #endregion

    #region ITaskInterface

    public void Update(string text, decimal progress) => TaskProgress = (text, progress);

    public void Create(string name, Action code) => Create(name, () =>
    {
        code();
        return Task.CompletedTask;
    });

    /// <summary>Queues the task; the queue runs in order, a task created by a task after it.</summary>
    public void Create(string name, Func<Task> code)
    {
        Tasks.Add(name);
        taskQueue.Enqueue(code);
        if (runningTasks)
        {
            return;
        }

        runningTasks = true;
        try
        {
            while (taskQueue.TryDequeue(out var next))
            {
                next().GetAwaiter().GetResult();
            }
        }
        finally
        {
            runningTasks = false;
        }
    }

    public Task CreateBackground(string name, Action code)
    {
        Tasks.Add(name);
        var language = Language;
        return Task.Run(() =>
        {
            DeclareLanguage(language);
            code();
        });
    }

    #endregion

    #region ITransactionInterface

    public bool Begin()
    {
        undoLog.Clear();
        return true;
    }

    public void Commit() => undoLog.Clear();

    public void Rollback()
    {
        for (var i = undoLog.Count - 1; i >= 0; i--)
        {
            undoLog[i]();
        }

        undoLog.Clear();
    }

    /// <summary>A write of the database records how to undo it until the next Commit.</summary>
    internal void OnRollback(Action undo) => undoLog.Add(undo);

    public long GetTimestamp() => Interlocked.Increment(ref timestamp);

    #endregion

    #region IDatabaseUtilInterface

    public string DateToSql(DateTime date) => date.ToString(StandInFilter.DateFormat, CultureInfo.InvariantCulture);

    public long DrawIncrement(Model model, Property property, Company company)
    {
        var key = $"{model.Id}/{model.Name}/{property.Id}/{company?.Name}";
        return increments[key] = increments.GetValueOrDefault(key) + 1;
    }

    #endregion

    #region Tables the server maintains

    /// <summary>
    /// The rows of a table the server maintains (SystemCompanies, SystemObjects, SystemAllFields,
    /// SystemUsers), by property name, from what the stand-in holds; none for any other model.
    /// </summary>
    internal IEnumerable<Dictionary<string, object>> MaintainedRows(Model model) =>
        model == SystemModel.SystemCompanies ? companies.Select(c => new Dictionary<string, object> { ["Id"] = c.Id, ["Name"] = c.Name })
        : model == SystemModel.SystemUsers ? [new Dictionary<string, object> { ["Name"] = UserId }]
        : model == SystemModel.SystemObjects ? models.Select(m => new Dictionary<string, object>
        {
            ["Type"] = "Model", ["Id"] = m.Id, ["Company"] = string.Empty, ["Name"] = m.Name, ["Localization"] = m.Localization,
            ["Version"] = m.Version, ["LastEdited"] = m.LastEdited, ["IsCompanyInstance"] = m.IsCompanyInstance
        })
        : model == SystemModel.SystemAllFields ? models.SelectMany(m => m.Properties.Select(p => new Dictionary<string, object>
        {
            ["TableNo"] = m.Id, ["No"] = p.Id, ["TableName"] = m.Name, ["FieldName"] = p.Name, ["Type"] = p.Type,
            ["Len"] = p.Length, ["Class"] = p.Class, ["Enabled"] = true, ["Type_Name"] = p.Type.ToString(),
            ["Field_Caption"] = p.Localization, ["RelationTableNo"] = p.Links?.FirstOrDefault()?.ModelId,
            ["RelationFieldNo"] = p.Links?.FirstOrDefault()?.PropertyId, ["IsSearchable"] = p.IsSearchable
        }))
        : [];

    #endregion

    #region Tiles

    /// <summary>Computes a tile's result as a dashboard does: OnStart, then OnUpdate.</summary>
    public DataSet UpdateTile(TileInstance instance) =>
        ((ITileResult)CallTile(instance, "OnUpdate")).GetDataSet();

    /// <summary>Presses the tile: a list tile gets the pressed row, a buttons tile the button's name.</summary>
    public void TileAction(TileInstance instance, params object[] pressed) => CallTile(instance, "OnAction", pressed);

    private object CallTile(TileInstance instance, string methodName, params object[] arguments)
    {
        var tile = Tiles.Find(t => t.Id == instance.TileId) ?? throw new ControllerException($"No tile {instance.TileId}");
        var type = FindType<TileController, TileAttribute>(a => a.Id == tile.Id)
                   ?? throw new ControllerException($"No controller of tile {tile.Id}");
        var controller = (TileController)Activator.CreateInstance(type)!;
        controller.Tile = tile;
        var data = instance.Settings?.Data ?? new DataRow((tile.Properties ?? [])
            .Select(p => new DataItem(p.Id, DataUtil.DefaultValue(p))).ToList());
        controller.Row = new ModelDataRow(data, tile);
        try
        {
            controller.OnStart();
            return type.GetMethod(methodName)!.Invoke(controller, arguments);
        }
        catch (TargetInvocationException e)
        {
            throw e.InnerException!;
        }
    }

    #endregion
}
