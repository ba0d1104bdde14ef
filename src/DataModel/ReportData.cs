/*
 * Root of the report data tree: converts each top-level part, and through it every nested part,
 * into the report engine's ReportData model.
 */
using System.Collections.Generic;
using System.Linq;

namespace Cysaria.Tasman.Api.DataModel
{
    public class ReportData
    {
        public List<DataPart> SubParts { get; set; } = new List<DataPart>();

        public ReportEngine.Model.ReportData ToReportEngineModel()
        {
            return new ReportEngine.Model.ReportData()
            {
                SubParts = SubParts.Select(x => x.ToReportEngineModel()).ToList()
            };
        }
    }
}
