// The start: does the application server's part with the stand-in, then runs a small application.
using Cysaria.Tasman.Api.Attributes;
using Cysaria.Tasman.Api.Controllers;
using Path = System.IO.Path;
using Host;

StandInServer.Start(Path.Combine(AppContext.BaseDirectory, "app"));
new ArticleReport().Run();

[Model(1)]
public class Article : ModelController
{
    public string No { get => GetValue<string>(); set => SetValue(value); }
    public string Description { get => GetValue<string>(); set => SetValue(value); }
    public decimal Price { get => GetValue<decimal>(); set => SetValue(value); }
}

[Controller(1)]
public class ArticleReport : Controller
{
    protected override void OnRun()
    {
        var article = new Article();
        foreach (var (no, description, price) in new[] { ("A1", "Hammer", 12.5m), ("B2", "Saw", 30m), ("C3", "Drill", 89.9m) })
        {
            article.Init();
            article.No = no;
            article.Description = description;
            article.Price = price;
            article.Insert();
        }

        article.Filter("Price", 10m, 50m);
        article.Sort("Price");
        article.Descending();
        Console.WriteLine($"Articles from 10 to 50: {article.Count()}");
        article.FindSet();
        do
        {
            Console.WriteLine($"{article.No} {article.Description} {article.Price}");
        } while (article.Next());
    }
}
