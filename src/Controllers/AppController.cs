using System.Runtime.CompilerServices;
using System.Numerics;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Exceptions;
using Cysaria.Tasman.Api.ServerInterfaces;
using File = Cysaria.Tasman.Api.DataModel.File;

namespace Cysaria.Tasman.Api.Controllers {
    /// <summary>
    /// Base class for an application controller, which will be opened upon application entry.
    /// <para>Only one such controller class exist per application.</para>
    /// <para>Please use the OnLoad method to initialize your application (e.g. subscribe event handlers).</para>
    /// <para>Set the target view in the ApplicationAssembly.Views.xml by declaring a view with the formatName 'Navigation'</para>
    /// </summary>
    public class AppController: BaseController {}
    }
