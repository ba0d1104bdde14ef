/*
 * Turns an OrderBy's comma-separated property ids into property names for sorting; 'Field2,5'
 * yields the names of properties 2 and 5. Entries that do not parse are skipped.
 */
using System.Collections.Generic;
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.Util
{
    public static class TableFilterUtil
    {
        public static string[] CreateSorting(OrderBy orderBy, Model model)
        {
            List<string> sorting = new List<string>();

            foreach (string propertyIdText in orderBy.Properties.Split(','))
            {
                //columns can be called 'Field0' etc. therefore this has to be removed
                if (int.TryParse(propertyIdText.Replace("Field", string.Empty), out int propertyId))
                {
                    // Id 0 resolves to the model's first primary key through
                    // ModelUtil.GetProperty.
                    sorting.Add(ModelUtil.GetProperty(model, propertyId).Name);
                }
            }

            return sorting.ToArray();
        }
    }
}
