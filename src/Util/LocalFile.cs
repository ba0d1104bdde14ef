/*
 * Wraps a file that must already exist and deletes it on Dispose; ToStream opens read-only streams
 * that let other readers share the file.
 */
using System;
using System.IO;
using System.Text.Json;

namespace Cysaria.Tasman.Api.Util;

public class LocalFile : IDisposable {
    public string Path { get; }

    public LocalFile(string path) {
        if (!File.Exists(path)) throw new ArgumentException($"File does not exist", nameof(path));
        this.Path = path;
    }

    public void Dispose() {
        if (File.Exists(this.Path)) File.Delete(this.Path);
    }

    public Stream ToStream() => new FileStream(this.Path, FileMode.Open, FileAccess.Read, FileShare.Read);
}
