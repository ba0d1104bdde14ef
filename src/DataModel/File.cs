using System;
using System.IO;
using System.Text;
using System.Xml;
using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.ServerInterfaces;

namespace Cysaria.Tasman.Api.DataModel
{
/// <summary>
/// Represents the structure of a file.
/// </summary>
public class File
{
    /// <summary>
    /// The file id. Only valid, when the file was created on the database.
    /// </summary>
    public Guid Id { get; set; } = Guid.Empty;

    /// <summary>
    /// The file name
    /// </summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// The last time when the file was changed
    /// </summary>
    public DateTime LastEdited { get; set; } = BaseController.MinDate;

    /// <summary>
    /// Represents the last user who edited the file.
    /// </summary>
    public string LastEditor { get; set; } = string.Empty;

    /// <summary>
    /// Set to true whenever the data is filled or rebuilt in memory.
    /// </summary>
    public bool Fetched { get; set; }

    /// <summary>
    /// Represents the file data
    /// </summary>
    public virtual byte[] Data { get; set; } = new byte[0];

    /// <summary>
    /// Converts the file id to a string
    /// </summary>
    /// <returns>The file id as string.</returns>
    public override string ToString()
    {
        return Id.ToString();
    }

    /// <summary>
    /// Checks if the file has been persisted on database.
    /// </summary>
    /// <returns>True if so.</returns>
    public bool Persisted()
    {
        return Id != Guid.Empty;
    }

    /// <summary>
    /// Checks if the file is empty
    /// </summary>
    /// <returns>True if so.</returns>
    public bool IsEmpty()
    {
        return Data.Length == 0;
    }

    /// <summary>
    /// Converts a XmlDocument to a file.
    /// </summary>
    /// <param name="document">The document to convert.</param>
    /// <param name="name">(optional) A file name. Defaults to the xml documents name.</param>
    /// <returns>The new file.</returns>
    public static File FromXmlDocument(XmlDocument document, string name = null)
    {
        // The document is saved to memory and the bytes are copied out before the stream is
        // disposed.
        using (MemoryStream stream = new MemoryStream())
        {
            document.Save(stream);

            // Without a name given, XmlDocument.Name is used, which is "#document" for a document
            // node.
            return new File
            {
                Fetched = true,
                Data = stream.ToArray(),
                Name = name ?? document.Name,
                LastEdited = DateTime.Now
            };
        }
    }

    /// <summary>
    /// Converts a string into a file. Uses UTF-8 by default to determine the file data as bytes.
    /// </summary>
    /// <param name="text">The text to convert.</param>
    /// <param name="name">(optional) a file name. Defaults to an empty string.</param>
    /// <param name="encoding">(optional) The encoding used for the file data. By default UTF-8.</param>
    /// <returns>The new file.</returns>
    public static File FromString(string text, string name = null, Encoding encoding = null)
    {
        encoding ??= Encoding.UTF8;

        return new File
        {
            Fetched = true, Data = encoding.GetBytes(text), Name = name ?? string.Empty, LastEdited = DateTime.Now
        };
    }

    /// <summary>
    /// Saves the file data into the specified file location.
    /// </summary>
    /// <param name="file">The absolute file location.</param>
    public void SaveToDisk(string file)
    {
        // Replaces any file already at that path.
        System.IO.File.WriteAllBytes(file, Data);
    }

    /// <summary>
    /// Saves the file data into the specified directory. The file name must be specified.
    /// </summary>
    /// <param name="directory">The absolute path to the desired location.</param>
    public void SaveToDirectory(string directory)
    {
        // A whitespace-only name is rejected. Without a name, Path.Combine would return just the
        // directory path.
        if (string.IsNullOrWhiteSpace(Name))
        {
            throw new Exception("File cannot be saved without a file name");
        }

        SaveToDisk(Path.Combine(directory, Name));
    }

    public bool PdfDocumentContainsText(string text)
    {
        // Checking is done by the server side. Data is passed as it is.
        return Server.Action.PdfDocumentContainsText(text, Data);
    }

    public void EncryptPdf(string password)
    {
        // Data is replaced by the encrypted bytes, so the unencrypted content is no longer held in
        // this file.
        Data = Server.Action.EncryptPdf(password, Data);
    }
}
}
