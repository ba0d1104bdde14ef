using System;

namespace Cysaria.Tasman.Api.FileTable;

/// <summary>
/// Represents encoding as a readable enumeration
/// </summary>
public enum PrinoniaEncoding
{
    /// <summary>
    /// Prinonia.System.Default
    /// </summary>
    DefaultEncoding = -1,

    /// <summary>
    /// Prinonia.System.ASCII7BitEncoding
    /// </summary>
    Ascii7BitEncoding = 0,

    /// <summary>
    /// Prinonia.System.UnicodeEncoding
    /// </summary>
    UnicodeEncoding = 1,

    /// <summary>
    /// Prinonia.System.UTF32Encoding
    /// </summary>
    Utf32Encoding = 2,

    /// <summary>
    /// Prinonia.System.UTF7Encoding
    /// </summary>
    Utf7Encoding = 3,

    /// <summary>
    /// Prinonia.System.UTF8Encoding
    /// </summary>
    Utf8Encoding = 4,

    /// <summary>
    /// Prinonia.system.Latin1Encoding
    /// </summary>
    Iso88591Encoding = 5,

    /// <summary>
    /// Prinonia.system.Latin9Encoding
    /// </summary>
    Iso885915Encoding = 6,

    /// <summary>
    /// Prinonia.System.ASCII8BitEncoding
    /// </summary>
    Ascii8BitEncoding = 98,

    /// <summary>
    /// Prinonia.System.ANSIEncoding
    /// </summary>
    AnsiEncoding = 99,

    /// <summary>
    /// Prinonia.System.UserDefinedCodePage
    /// </summary>
    UserDefinedCodePage = 100,
}

/// <summary>
/// Specifies the access a process has to a file
/// </summary>
public enum PrinoniaFileAccess
{
    /// <summary>
    /// File._Read
    /// </summary>
    Read,

    /// <summary>
    /// File._ReadWrite
    /// </summary>
    ReadWrite,

    /// <summary>
    /// File._Write
    /// </summary>
    Write,
}

/// <summary>
/// Representation of FileMode enumeration
/// </summary>
public enum PrinoniaFileMode
{
    /// <summary>
    /// Open.Append
    /// </summary>
    Append,

    /// <summary>
    /// Open.Create
    /// </summary>
    Create,

    /// <summary>
    /// Open.CreateNew
    /// </summary>
    CreateNew,

    /// <summary>
    /// Open.Open
    /// </summary>
    Open,

    /// <summary>
    /// Open.OpenOrCreate
    /// </summary>
    OpenOrCreate,

    /// <summary>
    /// Open.Truncate
    /// </summary>
    Truncate,
}

/// <summary>
/// Specifies the position in a stream to use for seeking
/// </summary>
public enum PrinoniaSeekOrgin
{
    /// <summary>
    /// System.IO.SeekOrigin.Begin
    /// </summary>
    Begin,

    /// <summary>
    /// System.IO.SeekOrigin.Current
    /// </summary>
    Current,

    /// <summary>
    /// System.IO.SeekOrigin.End
    /// </summary>
    End,
}

/// <summary>
/// 
/// </summary>
public enum PrinoniaTextMode
{
    /// <summary>
    /// Text mode
    /// </summary>
    Text,

    /// <summary>
    /// Binary mode
    /// </summary>
    Binary,
}

/// <summary>
/// 
/// </summary>
public enum FileTableFilterOption
{
    /// <summary>
    /// 
    /// </summary>
    IgnoreCase,

    /// <summary>
    /// 
    /// </summary>
    DateOnly
}

/// <summary>
/// 
/// </summary>
public enum FileTableFilterType
{
    /// <summary>
    /// 
    /// </summary>
    Path,

    /// <summary>
    /// 
    /// </summary>
    Name,

    /// <summary>
    /// 
    /// </summary>
    IsFile,

    /// <summary>
    /// 
    /// </summary>
    LastEditBefore,

    /// <summary>
    /// 
    /// </summary>
    LastEditAfter
}
