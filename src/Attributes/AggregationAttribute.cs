using System;

namespace Cysaria.Tasman.Api.Attributes;

/// <summary>
/// 
/// </summary>
public class AggregationAttribute : Attribute
{
    /// <summary>
    /// 
    /// </summary>
    public int Id { get; }

    /// <summary>
    /// 
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="id"></param>
    /// <param name="name"></param>
    public AggregationAttribute(int id, string name)
    {
        // Id and name are stored as given; nothing here checks that ids are unique.
        Id = id;
        Name = name;
    }
}
