/*
 * Declares a single-instance lookup that resolves views, models and assistants by integer id and
 * companies by name. It also lists all models and returns a view's Type by id.
 */
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.ServerInterfaces;

public interface ILookUpInterface: IApiSingleInstance
{
    View View(int id);
    Company Company(string name);
    Model Model(int id);
    Assistant Assistant(int id);
    List<Model> AllModels();
    Type GetViewTypeById(int id);
}
