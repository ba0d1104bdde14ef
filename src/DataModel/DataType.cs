using System;

namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// 
/// </summary>
public enum DataType
{
    /// <summary>
    /// 
    /// </summary>
    Code,

    /// <summary>
    /// 
    /// </summary>
    Text,

    /// <summary>
    /// 
    /// </summary>
    Decimal,

    /// <summary>
    /// 
    /// </summary>
    Option,

    /// <summary>
    /// 
    /// </summary>
    Integer,

    /// <summary>
    /// 
    /// </summary>
    BigInteger,

    /// <summary>
    /// 
    /// </summary>
    DateFormula,

    /// <summary>
    /// 
    /// </summary>
    Time,

    /// <summary>
    /// 
    /// </summary>
    DateTime,

    /// <summary>
    /// 
    /// </summary>
    Date,

    /// <summary>
    /// 
    /// </summary>
    Guid,

    /// <summary>
    /// 
    /// </summary>
    Boolean,

    /// <summary>
    /// 
    /// </summary>
    Blob,

    /// <summary>
    /// 
    /// </summary>
    File,

    /// <summary>
    /// 
    /// </summary>
    Duration,

    /// <summary>
    /// 
    /// </summary>
    Month,

    /// <summary>
    /// 
    /// </summary>
    Image
}
