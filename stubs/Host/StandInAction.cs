// Stand-in of the application server's user-facing actions: what is shown to the user is kept in a
// list; zip archives, PDF reading and encryption are handed on to SharpZipLib, PdfPig and PDFsharp;
// mails land in a pickup folder. The report engine is a renderer and is not rebuilt: reports are
// written out as plain JSON in place of its rendering.
using System.Net.Mail;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Cysaria.ReportEngine.Model;
using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.ServerInterfaces;
using Cysaria.Tasman.Api.Util;
using ICSharpCode.SharpZipLib.Zip;
using PdfSharp.Pdf.IO;
using UglyToad.PdfPig;
using File = Cysaria.Tasman.Api.DataModel.File;
using MemoryStream = System.IO.MemoryStream;
using ReportData = Cysaria.Tasman.Api.DataModel.ReportData;
using ZipArchive = System.IO.Compression.ZipArchive;
using ZipArchiveMode = System.IO.Compression.ZipArchiveMode;
using ZipFile = Cysaria.Tasman.Api.DataModel.ZipFile;

namespace Host;

public partial class StandInServer
{
    public StandInAction Action { get; private set; }

    partial void StartAction() => Server.Action = Action = new StandInAction(this, settings);
}

public class StandInAction(StandInServer server, StandInSettings settings) : IActionInterface
{
    private const string Manifest = "backup.json";

    /// <summary>What was shown to the user, in order: the action's name and what it showed.</summary>
    public List<(string Action, object Value)> Shown { get; } = [];

    /// <summary>The files streamed to the user, by name.</summary>
    public Dictionary<string, byte[]> Streamed { get; } = [];

    public bool EmailIsAvailable => !string.IsNullOrEmpty(settings.MailPickupFolder);
    /// <summary>The live conversation, which StartConversation sets.</summary>
    public ChatStatus ChatStatus { get; } = new();

    public void ShowView(ModelController viewController) => Shown.Add((nameof(ShowView), viewController));
    public void ShowReport(AggregationController controller) => Shown.Add((nameof(ShowReport), controller.Aggregate()));
    public void PrintReport(AggregationController controller) => Shown.Add((nameof(PrintReport), controller.Aggregate()));
    public void ShowAssistant(AssistantController assistantController) => Shown.Add((nameof(ShowAssistant), assistantController));
    public void ShowMessage(string message) => Shown.Add((nameof(ShowMessage), message));
    public void DownloadFile(File file) => Shown.Add((nameof(DownloadFile), file));
    public void DirectDownloadFile(File file) => Shown.Add((nameof(DirectDownloadFile), file));
    public void Refresh() => Shown.Add((nameof(Refresh), null));

    public void SendMessage(string message, bool waitForInput = false, params string[] options) =>
        Shown.Add((nameof(SendMessage), message));

    public void StartConversation(string conversationName)
    {
        ChatStatus.ActiveConversation = new Conversation { Name = conversationName };
        Shown.Add((nameof(StartConversation), conversationName));
    }

    public void StartConversation(Conversation conversation)
    {
        ChatStatus.ActiveConversation = conversation;
        Shown.Add((nameof(StartConversation), conversation));
    }

    public void StreamFile(string fileName, Action<System.IO.Stream> streamAction)
    {
        using var stream = new MemoryStream();
        streamAction(stream);
        Streamed[fileName] = stream.ToArray();
        Shown.Add((nameof(StreamFile), fileName));
    }

    #region Reports

    public File ExportReport(AggregationController aggregationController) => new()
    {
        Name = aggregationController.GetType().Name + ".json",
        Data = Encoding.UTF8.GetBytes(Tree(aggregationController.Aggregate())!.ToJsonString())
    };

    /// <summary>The application's own properties of an aggregation, not those every controller has.</summary>
    private static JsonNode Tree(object value) => value switch
    {
        AggregationInstance instance => new JsonObject(instance.GetType().GetProperties()
            .Where(p => p.DeclaringType!.IsSubclassOf(typeof(AggregationInstance)))
            .Select(p => KeyValuePair.Create(p.Name, Tree(p.GetValue(instance))))),
        AggregationListInstance list => new JsonArray(list.Select(Tree).ToArray()),
        _ => JsonSerializer.SerializeToNode(value)
    };

    public File ExportModernReport(ReportData data, string reportName, string filename = null) =>
        Report(data, filename ?? reportName);

    /// <summary>
    /// The template argument is ignored here; the file holds only the report data as JSON, named
    /// after filename or else report.
    /// </summary>
    public File ExportDynamicReport(ReportData reportData, Template reportTemplate, string filename = null) =>
        Report(reportData, filename ?? "report");

    private static File Report(ReportData data, string name) =>
        new() { Name = name, Data = JsonSerializer.SerializeToUtf8Bytes(data.ToReportEngineModel()) };

    #endregion

    #region Mail

    public void SendEmail(Mail mail)
    {
        using var message = new MailMessage
        {
            From = mail.Sender ?? new MailAddress("server@localhost"), Subject = mail.Header, Body = mail.Content
        };
        mail.Recipients.ForEach(message.To.Add);
        mail.CarbonCopies.ForEach(message.CC.Add);
        mail.BlindCarbonCopies.ForEach(message.Bcc.Add);
        foreach (var file in mail.Attachment ?? [])
        {
            message.Attachments.Add(new Attachment(new MemoryStream(file.Data), file.Name));
        }

        using var client = new SmtpClient
        {
            DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory,
            PickupDirectoryLocation = settings.MailPickupFolder
        };
        client.Send(message);
    }

    public void SendEmail(string recipientAddress, string recipientName, string header, string content,
        params File[] attachments) =>
        SendEmail(new Mail
        {
            Recipients = [new MailAddress(recipientAddress, recipientName)], Header = header, Content = content,
            Attachment = attachments
        });

    #endregion

    #region Zip and PDF

    public byte[] CreateZip(string password, List<File> files)
    {
        using var output = new MemoryStream();
        using (var zip = new ZipOutputStream(output) { IsStreamOwner = false, Password = NoneIfEmpty(password) })
        {
            foreach (var file in files)
            {
                zip.PutNextEntry(new ZipEntry(file.Name));
                zip.Write(file.Data);
                zip.CloseEntry();
            }
        }

        return output.ToArray();
    }

    public ZipFile ExtractZip(File file, string password)
    {
        var result = new ZipFile { Name = file.Name, Password = password ?? string.Empty };
        using var zip = new ZipInputStream(new MemoryStream(file.Data)) { Password = NoneIfEmpty(password) };
        while (zip.GetNextEntry() is { } entry)
        {
            using var data = new MemoryStream();
            zip.CopyTo(data);
            result.Add(new File { Name = entry.Name, Data = data.ToArray() });
        }

        return result;
    }

    private static string NoneIfEmpty(string password) => string.IsNullOrEmpty(password) ? null : password;

    public bool PdfDocumentContainsText(string text, byte[] data)
    {
        using var document = PdfDocument.Open(data);
        return document.GetPages().Any(page => string.Join(" ", page.GetWords().Select(w => w.Text)).Contains(text));
    }

    public byte[] EncryptPdf(string password, byte[] data)
    {
        using var document = PdfReader.Open(new MemoryStream(data), PdfDocumentOpenMode.Modify);
        document.SecuritySettings.UserPassword = password;
        document.SecuritySettings.OwnerPassword = password;
        using var output = new MemoryStream();
        document.Save(output);
        return output.ToArray();
    }

    #endregion

    #region Backup

    private record BackupEntry(int ModelId, string Company, List<Dictionary<int, string>> Rows, Guid FileId, string FileName);

    private record BackupManifest(BackupSettings Settings, List<BackupEntry> Entries);

    /// <summary>One archive: a manifest of the models' rows (values as text) and the files.</summary>
    public LocalFile CreateBackup(List<BackupModel> backupModels, BackupSettings backupSettings)
    {
        var path = System.IO.Path.GetTempFileName();
        using (var archive = new ZipArchive(System.IO.File.Create(path), ZipArchiveMode.Create))
        {
            var entries = new List<BackupEntry>();
            foreach (var backup in backupModels)
            {
                if (backup.File != null)
                {
                    using (var stream = archive.CreateEntry($"files/{entries.Count}").Open())
                    {
                        stream.Write(backup.File.Data);
                    }

                    entries.Add(new BackupEntry(0, null, [], backup.File.Id, backup.File.Name));
                    continue;
                }

                var rows = backupSettings.IsFullBackup || backup.IsFullBackup
                    ? server.Database.Table(backup.Model, backup.Company)
                    : backup.Rows;
                entries.Add(new BackupEntry(backup.Model.Id, backup.Company?.Name,
                    rows.Select(r => ToText(r, backup.Model)).ToList(), Guid.Empty, null));
            }

            using var manifest = archive.CreateEntry(Manifest).Open();
            JsonSerializer.Serialize(manifest, new BackupManifest(backupSettings, entries));
        }

        return new LocalFile(path);
    }

    public void Restore(byte[] data)
    {
        using var archive = new ZipArchive(new MemoryStream(data));
        BackupManifest backup;
        using (var stream = archive.GetEntry(Manifest)!.Open())
        {
            backup = JsonSerializer.Deserialize<BackupManifest>(stream)!;
        }

        var tables = backup.Entries.Where(e => e.FileName == null)
            .Select(e => (Entry: e, Model: server.Model(e.ModelId),
                Company: backup.Settings.CreateCompanies ? server.AddCompany(e.Company) : new Company { Name = e.Company }))
            .ToList();
        if (backup.Settings.DropTables)
        {
            tables.ForEach(t => server.Database.Table(t.Model, t.Company).Clear());
        }

        foreach (var (entry, model, company) in tables)
        {
            server.Database.Table(model, company).AddRange(entry.Rows.Select(r => FromText(r, model)));
        }

        foreach (var (entry, index) in backup.Entries.Select((e, i) => (e, i)).Where(e => e.e.FileName != null))
        {
            using var stream = archive.GetEntry($"files/{index}")!.Open();
            using var bytes = new MemoryStream();
            stream.CopyTo(bytes);
            server.Database.Keep(entry.FileId, bytes.ToArray());
        }
    }

    private static Dictionary<int, string> ToText(DataRow row, Model model) =>
        row.Items.ToDictionary(i => i.Id, i => model.Properties.Find(p => p.Id == i.Id) is { } property
            ? DataTypes.Processor[property.Type].ToCsvFormat(property, i.Value)
            : i.Value.ToString());

    private static DataRow FromText(Dictionary<int, string> row, Model model) =>
        new(row.Select(i => new DataItem(i.Key, i.Key switch
        {
            0 => long.Parse(i.Value),
            int.MaxValue => Guid.Parse(i.Value),
            _ => DataTypes.Processor[ModelUtil.GetProperty(model, i.Key).Type]
                .ConvertCsvValue(ModelUtil.GetProperty(model, i.Key), i.Value)
        })).ToList());

    #endregion
}
