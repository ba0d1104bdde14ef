// The start: does the application server's part with the stand-in, then runs a small application.
using Cysaria.Tasman.Api.Attributes;
using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;
using Path = System.IO.Path;
using Host;

StandInServer.Start(Path.Combine(AppContext.BaseDirectory, "app"),
    new StandInSettings { Permissions = [ApiPermission.ModelsCreate, ApiPermission.ModelsUpdate, ApiPermission.ModelsDelete] });
new ArticleReport().Run();

/// <summary>
/// The properties keep no fields of their own: reads and writes go through GetValue and SetValue of
/// ModelController, typed by each property.
/// </summary>
[Model(1)]
public class Article : ModelController
{
    public string No { get => GetValue<string>(); set => SetValue(value); }
    public string Description { get => GetValue<string>(); set => SetValue(value); }
    public decimal Price { get => GetValue<decimal>(); set => SetValue(value); }
}

[Model(2)]
public class Customer : ModelController
{
    public int No { get => GetValue<int>(); set => SetValue(value); }
    public string Name { get => GetValue<string>(); set => SetValue(value); }
    public string City { get => GetValue<string>(); set => SetValue(value); }
}

[Controller(1)]
public class ArticleReport : Controller
{
    protected override void OnRun()
    {
        // One Article instance is reused for all three records, with Init called before each one
        // is filled and inserted.
        var article = new Article();
        foreach (var (no, description, price) in new[] { ("A1", "Hammer", 12.5m), ("B2", "Saw", 30m), ("C3", "Drill", 89.9m) })
        {
            article.Init();
            article.No = no;
            article.Description = description;
            article.Price = price;
            article.Insert();
        }

        // Of the three prices, 12.5 and 30 lie between 10 and 50, and 89.9 does not.
        article.Filter("Price", 10m, 50m);
        article.Sort("Price");
        article.Descending();
        Console.WriteLine($"Articles from 10 to 50: {article.Count()}");
        // The do-while prints the current record before Next is first called, so the loop counts
        // on FindSet having found a record.
        article.FindSet();
        do
        {
            Console.WriteLine($"{article.No} {article.Description} {article.Price}");
        } while (article.Next());

        var customer = new Customer();
        foreach (var (no, name, city) in new[] { (1, "Miller", "Berlin"), (2, "Smith", "Hamburg"), (3, "Jones", "Bremen") })
        {
            customer.Init();
            customer.No = no;
            customer.Name = name;
            customer.City = city;
            customer.Insert();
        }

        // Of the three cities, Berlin and Bremen start with B, and Hamburg does not.
        customer.Filter("City", "B*");
        customer.Sort("Name");
        customer.FindFirst();
        Console.WriteLine($"Customers in B*: {customer.Count()}");
        do
        {
            Console.WriteLine($"{customer.No} {customer.Name} {customer.City}");
        } while (customer.Next());
    }
}
