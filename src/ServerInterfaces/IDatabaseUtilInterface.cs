/*
 * Declares single-instance helpers that format a DateTime as SQL text and draw a long increment
 * for a model property within a company.
 */
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.ServerInterfaces;

public interface IDatabaseUtilInterface: IApiSingleInstance
{
    string DateToSql(DateTime date);
    long DrawIncrement(Model model, Property property, Company company);
}
