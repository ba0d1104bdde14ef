/*
 * Declares a single-instance filter service that turns a filter string for a property into SQL,
 * with an optional nickname, or tests a value against a filter.
 */
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.ServerInterfaces;

public interface IFilterInterface: IApiSingleInstance
{
    string ToSql(string filter, Property property, string nickName = null);

    bool Test(string filter, object value);
}
