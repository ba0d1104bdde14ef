using System;

namespace Cysaria.Tasman.Api.Attributes;

/// <summary>
/// 
/// </summary>
public class ChatBotAttribute : Attribute
{
    /// <summary>
    /// 
    /// </summary>
    public ChatBotAttribute() { }
}
