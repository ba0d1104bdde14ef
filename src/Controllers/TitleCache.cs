/*
 * Holds one title text per control name in a HashMap, read and written through the indexer.
 */
using Cysaria.Tasman.Api.Exceptions;
using Cysaria.Tasman.Api.Util;
using System.Collections.Generic;

namespace Cysaria.Tasman.Api.Controllers;

/// <summary>
/// 
/// </summary>
public class TitleCache
{
    /// <summary>
    /// 
    /// </summary>
    public string this[string controlName]
    {
        // Reads pass null as the fallback value; writes go through AddOrReplace on the same
        // control name.
        get => Cache.GetOrDefault(controlName, null);
        set => Cache.AddOrReplace(controlName, value);
    }

    /// <summary>
    /// 
    /// </summary>
    public HashMap<string, string> Cache { get; set; } = [];

    /// <summary>
    /// 
    /// </summary>
    public ICollection<string> GetKeys()
    {
        return Cache.Keys;
    }
}
