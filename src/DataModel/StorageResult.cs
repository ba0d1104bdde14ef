/*
 * The result of a storage call: a success flag, an id, error text, a file name and the raw bytes.
 */
using System;

namespace Cysaria.Tasman.Api.DataModel;

public class StorageResult
{
    public bool Success { get; set; }
    public Guid Id { get; set; }
    public string Error { get; set; }
    public string FileName { get; set; }
    public byte[] Data { get; set; }
}
