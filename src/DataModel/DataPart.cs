/*
 * Describes one named block of report data, made of string points and nested child blocks, and
 * maps that tree recursively onto the report engine's own DataPart type.
 */
using System.Collections.Generic;
using System.Linq;

namespace Cysaria.Tasman.Api.DataModel
{
    public class DataPart
    {
        public string Name { get; set; } = string.Empty;

        public Dictionary<string, string> Points { get; set; } = new Dictionary<string, string>() { };
        public List<DataPart> SubParts { get; set; } = new List<DataPart>();

        public bool ShowBlock { get; set; } = true;

        internal ReportEngine.Model.DataPart ToReportEngineModel()
        {
            return new ReportEngine.Model.DataPart()
            {
                Name = this.Name,
                Points = new Dictionary<string, string>(this.Points),
                SubParts = this.SubParts.Select(x => x.ToReportEngineModel()).ToList(),
                ShowBlock = this.ShowBlock
            };
        }
    }
}
