using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;
using System;

namespace Cysaria.Tasman.Api.ServerInterfaces;

/// <summary>
/// 
/// </summary>
public interface ICalculationInterface : IApiSingleInstance
{
    /// <summary>
    /// 
    /// </summary>
    /// <param name="date"></param>
    /// <param name="formula"></param>
    public DateTime DateExpression(DateTime date, string formula);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="controller"></param>
    /// <param name="property"></param>
    void Sum(ModelController controller, Property property);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="controller"></param>
    /// <param name="propertyNames"></param>
    void Aggregate(ModelController controller, string[] propertyNames);
}
