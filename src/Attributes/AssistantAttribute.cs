using System;

namespace Cysaria.Tasman.Api.Attributes;

/// <summary>
/// 
/// </summary>
public class AssistantAttribute : Attribute
{
    /// <summary>
    /// 
    /// </summary>
    public int Id { get; }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="id"></param>
    public AssistantAttribute(int id)
    {
        // Stores the id as given; nothing here checks that ids are unique.
        Id = id;
    }
}
