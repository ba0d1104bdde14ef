using System;

namespace Cysaria.Tasman.Api.Attributes;

/// <summary>
/// 
/// </summary>
public class AggregationListAttribute : Attribute
{
    /// <summary>
    /// 
    /// </summary>
    public Type Type { get; }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="type"></param>
    public AggregationListAttribute(Type type)
    {
        // Stores the type as given; null is not rejected here.
        Type = type;
    }
}
