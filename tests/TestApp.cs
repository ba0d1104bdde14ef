/*
 * Defines the application the tests load: record models, a plain controller, an app controller, an
 * extension wrapper, a plugin, two tiles, three views, a REST API, an assistant, a chat bot and an
 * aggregation. Model properties have no backing fields and read and write through GetValue and
 * SetValue. The attribute numbers are the ids the tests address, such as model 10 for Item, view
 * 41 for CustomerList and tile 30 for OpenItemsTile. Helper re-exports protected BaseController
 * members so tests can call them.
 */
using Cysaria.Tasman.Api.Attributes;
using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.Controllers.Rest;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Extension;

namespace Tests;

// The application that the tests run: its controllers, as an application writes them.

[Model(10)]
public class Item : ModelController
{
    public string No { get => GetValue<string>(); set => SetValue(value); }
    public string Name { get => GetValue<string>(); set => SetValue(value); }
    public int Qty { get => GetValue<int>(); set => SetValue(value); }
    public decimal Price { get => GetValue<decimal>(); set => SetValue(value); }

    /// <summary>
    /// Each call initializes, sets all four fields and inserts, so Add can be called repeatedly on
    /// one instance, as the tests do.
    /// </summary>
    public void Add(string no, string name, int qty, decimal price)
    {
        Init();
        No = no;
        Name = name;
        Qty = qty;
        Price = price;
        Insert();
    }
}

/// <summary>
/// Customer's fields also serve the three views further down, which add none of their own.
/// </summary>
[Model(11)]
public class Customer : ModelController
{
    public int No { get => GetValue<int>(); set => SetValue(value); }
    public string Name { get => GetValue<string>(); set => SetValue(value); }
    public string City { get => GetValue<string>(); set => SetValue(value); }
    public decimal Balance { get => GetValue<decimal>(); set => SetValue(value); }
    public Guid Document { get => GetValue<Guid>(); set => SetValue(value); }
    public decimal OrderTotal { get => GetValue<decimal>(); set => SetValue(value); }

    public void Add(int no, string name, string city, decimal balance)
    {
        Init();
        No = no;
        Name = name;
        City = city;
        Balance = balance;
        Insert();
    }

    public List<int> Walk()
    {
        var found = new List<int>();
        // TryFindSet returns false on an empty set, so Walk returns an empty list instead of
        // reading a record that isn't there.
        if (!TryFindSet()) return found;
        do found.Add(No); while (Next());
        return found;
    }
}

[Model(13)]
public class Ticket : ModelController
{
    public string No { get => GetValue<string>(); set => SetValue(value); }
    public string Title { get => GetValue<string>(); set => SetValue(value); }
    public int Hours { get => GetValue<int>(); set => SetValue(value); }
    public int Seq { get => GetValue<int>(); set => SetValue(value); }
    public string Owner { get => GetValue<string>(); set => SetValue(value); }
    public DateTime Due { get => GetValue<DateTime>(); set => SetValue(value); }
    public string Scope { get => GetValue<string>(); set => SetValue(value); }
    /// <summary>
    /// A plain list, not a model field, collecting one entry per hook call in the order the hooks
    /// run.
    /// </summary>
    public List<string> Triggers { get; } = [];

    public void Add(string no, int hours, int dueHour = 0)
    {
        Init();
        No = no;
        // Title is T followed by the number, for example T7 for number 7.
        Title = "T" + no;
        Hours = hours;
        // Due is MinTime shifted by dueHour hours; with the default 0 it equals MinTime.
        Due = BaseController.MinTime.AddHours(dueHour);
        Insert();
    }

    /// <summary>
    /// The entry holds the Hours value at the time of the call, for example validate 8.
    /// </summary>
    public void OnValidateHours() => Triggers.Add("validate " + Hours);
    public void OnInsert()
    {
        Triggers.Add("insert");
        // Error is raised after the entry is added, so Triggers still shows insert for the number
        // refused.
        if (No == "refused") Error("No insert of {0}", No);
    }

    public void OnModify() => Triggers.Add("modify");
    public void OnDelete() => Triggers.Add("delete");
    public string OnRedactOwner() => "***";
}

[Model(12)]
public class Order : ModelController
{
    public int No { get => GetValue<int>(); set => SetValue(value); }
    public int CustomerNo { get => GetValue<int>(); set => SetValue(value); }
    public decimal Amount { get => GetValue<decimal>(); set => SetValue(value); }
    public int Line { get => GetValue<int>(); set => SetValue(value); }

    public void Add(int no, int customerNo, decimal amount)
    {
        Init();
        No = no;
        CustomerNo = customerNo;
        Amount = amount;
        Insert();
    }
}

[Controller(7)]
public class ItemCounter : Controller
{
    public int Counted { get; private set; }

    /// <summary>
    /// Rec is the record handed to Run, so Counted is its row count.
    /// </summary>
    protected override void OnRun() => Counted = Rec.Count();
}

public class TestAppController : AppController
{
    /// <summary>
    /// Static, so it keeps counting across server restarts within one test run.
    /// </summary>
    public static int Loads;

    public void OnLoad() => Loads++;
}

public class Mailer : ExtensionWrapper
{
    public Mailer() => ExtensionName = nameof(Mailer);
}

[Plugin]
public class ConsumingPlugin : PluginController
{
    [Event("Saved")]
    public void OnSaved(PluginEvent pluginEvent, string text)
    {
        // Any other text leaves the event unconsumed.
        if (text == "consume") pluginEvent.Consume();
    }
}

[Tile(30)]
public class OpenItemsTile : CountTileController
{
    public int Factor { get => GetValue<int>(); set => SetValue(value); }

    /// <summary>
    /// Worked example: a Factor of 3 before OnStart becomes 6, and OnUpdate then reports 6 * 7 =
    /// 42; OnAction sets it to 0, so an update after an action reports 0.
    /// </summary>
    public override void OnStart() => Factor *= 2;

    public override void OnAction() => Factor = 0;

    public override CountTileResult OnUpdate() => new() { Count = Factor * 7, Text = "open" };
}

[Tile(31)]
public class ActionsTile : ButtonsTileController
{
    /// <summary>
    /// Static so a test can read the last button name without holding the tile instance.
    /// </summary>
    public static string Pressed;

    public override void OnStart() { }

    public override void OnAction(string buttonName) => Pressed = buttonName;

    public override ButtonsTileResult OnUpdate() => new();
}

[View(40)]
public class CustomerCard : Customer;

[View(41)]
public class CustomerList : Customer;

[View(42)]
public class CustomerReadOnly : Customer;

[RestApi("shop")]
public class ShopApi : RestController
{
    /// <summary>
    /// GetParameter(1) is the path segment after greet: for shop/greet/X it is X.
    /// </summary>
    [Endpoint("greet", Method.Get)]
    public object Greet(RestRequest request) => new { Text = "Hello " + request.GetParameter(1) };

    /// <summary>
    /// Needs the user-bound Authorization value the REST test builds; ValidateUserBoundToken gives
    /// the user that value maps to, returned with the bound body.
    /// </summary>
    [Endpoint("orders", Method.Post, SecurityLevel.UserBoundToken)]
    public object Order(RestRequest request, OrderRequest order) =>
        new { User = request.ValidateUserBoundToken(), order.Item, order.Count };
}

/// <summary>
/// Body shape for the orders endpoint and for the echo round trip in the web-call test.
/// </summary>
public class OrderRequest
{
    public string Item { get; set; }
    public int Count { get; set; }
}

[Assistant(50)]
public class RefundAssistant : AssistantController
{
    public decimal Amount { get => GetValue<decimal>(); set => SetValue(value); }
}

public class SupportBot : ChatBotController
{
    /// <summary>
    /// Error gets a format string with the item as its argument.
    /// </summary>
    public void Refuse(string item) => Error("No {0} today", item);
}

[Aggregation(60, "Sales")]
public class SalesReport : AggregationInstance
{
    /// <summary>
    /// Aggregation values go through GetProperty and SetProperty, not GetValue and SetValue.
    /// </summary>
    public string Title { get => GetProperty<string>(); set => SetProperty(value); }
    public decimal Total { get => GetProperty<decimal>(); set => SetProperty(value); }
    public SalesLines Lines => GetList<SalesLines>();
}

[AggregationList(typeof(SalesLine))]
public class SalesLines : AggregationListInstance
{
    /// <summary>
    /// Last is whatever line is current; OnAggregate reads it right after Add.
    /// </summary>
    public SalesLine Last => Current<SalesLine>();
}

public class SalesLine : AggregationInstance
{
    public string Item { get => GetProperty<string>(); set => SetProperty(value); }
}

public class SalesController : AggregationController
{
    public bool Refuse { get; set; }

    public void OnPreAggregate()
    {
        // Setting Refuse makes this hook raise an error.
        if (Refuse) Error("No sales");
    }

    protected override AggregationInstance OnAggregate()
    {
        var report = new SalesReport { Title = "Q1", Total = 12.5m };
        report.Lines.Add();
        report.Lines.Last.Item = "Apple";
        return report;
    }
}

/// <summary>Reaches the protected helpers of BaseController, as an application's code does.</summary>
public class Helper : Controller
{
    /// <summary>
    /// OnRun does nothing; Helper exists for the wrappers below, each forwarding to a single
    /// protected member.
    /// </summary>
    protected override void OnRun() { }

    public T Extension<T>() where T : ExtensionWrapper, new() => CreateExtension<T>();
    public void Verify(string permission) => VerifyPermission(permission);
    public bool Licensed(string tag) => HasLicense(tag);
    public void PayPerUse(string tag) => UsePayPerUseLicense(tag, 1);
    public bool Reserve(string name) => ReserveName(name);
    public void Undo() => Rollback();
    public string Encrypt(string text, string passphrase) => EncryptString(text, passphrase);
    public string Decrypt(string text, string passphrase) => DecryptString(text, passphrase);
    public string Places(decimal number, int places) => DecimalPlacesNoRounding(number, places);
    public void Reset<T>(T[] array) => ResetArray(array);
    public DateTime Formula(string formula, DateTime date) => CalcDate(formula, date);
    public Ticket Scratch() => GetTemporary<Ticket>();
    public ModelCache<Ticket> Cache() => GetModelCache<Ticket>();
    public string Text(string address) => WebCallString(address);
    public T Json<T>(string address, object data) => WebCallJson<T>(address, HttpMethod.Post, data);
    public byte[] Bytes(string address) => WebCallByte(address);
    public ModelReference Reference(int modelId)
    {
        var reference = CreateReference();
        // The reference is opened on the given model id before it is returned.
        reference.Open(modelId);
        return reference;
    }
}
