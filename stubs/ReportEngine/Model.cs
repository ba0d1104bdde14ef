// Stand-in for the separate report engine assembly, which is a renderer and is not rebuilt here.
// It holds only the types that the library passes to the report engine.
namespace Cysaria.ReportEngine.Model;

public class DataPart
{
    public string Name { get; set; }
    public Dictionary<string, string> Points { get; set; }
    public List<DataPart> SubParts { get; set; }
    public bool ShowBlock { get; set; }
}

public class ReportData
{
    public List<DataPart> SubParts { get; set; }
}

public class Template
{
}
