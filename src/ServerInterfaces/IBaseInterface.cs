using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;
using System;

namespace Cysaria.Tasman.Api.ServerInterfaces;

/// <summary>
/// 
/// </summary>
public interface IBaseInterface : IApiSingleInstance
{
    /// <summary>
    /// 
    /// </summary>
    AppVersion Version { get; }

    /// <summary>
    /// 
    /// </summary>
    string ApplicationPath { get; }

    /// <summary>
    /// 
    /// </summary>
    App App { get; }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="message"></param>
    void Log(string message);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="message"></param>
    void ErrorLog(string message);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="methodName"></param>
    /// <param name="modelId"></param>
    void CallMethodInModelController(string methodName, int modelId);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="name"></param>
    Type FindExtension(string name);
}
