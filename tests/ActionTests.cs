/*
 * Checks the file, mail, report, view and dialog helpers against a test server that every test
 * starts first, some with settings. Actions meant for the client are recorded on
 * server.Action.Shown as action and value pairs. The calls that hand control to the client, such
 * as Download, Show and the bot's Refuse, end with ControllerExitException, so tests catch it and
 * then inspect what was recorded.
 */
using System.Text;
using System.Text.Json;
using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Exceptions;
using Host;
using Directory = System.IO.Directory;
using MemoryStream = System.IO.MemoryStream;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace Tests;

public class ActionTests
{
    [Fact]
    public void ZipIsPackedAndUnpackedWithThePassword()
    {
        TestServer.Start();
        // The same password must be given to Decompress, and a different one makes it throw, as
        // the last assertion checks.
        var zip = new ZipFile { Name = "two.zip", Password = "pw" };
        zip.Add(new File { Name = "a.txt", Data = [1, 2] });
        zip.Add(new File { Name = "b.txt", Data = [3] });
        var packed = zip.Compress();

        var unpacked = ZipFile.Decompress(packed, "pw");

        // Files come back in the order they were added, so index 1 is b.txt with its single byte
        // 3.
        Assert.Equal(["a.txt", "b.txt"], unpacked.Files.Select(f => f.Name));
        Assert.Equal([3], unpacked.Files[1].Data);
        Assert.ThrowsAny<Exception>(() => ZipFile.Decompress(packed, "wrong"));
    }

    [Fact]
    public void BackupIsRestoredWithRowsAndFiles()
    {
        var server = TestServer.Start(TestServer.Writing);
        var customer = new Customer();
        customer.Add(1, "Miller", "Berlin", 10m);
        var backup = new BackupFile { Name = "backup.zip" };
        backup.AddAll(customer);
        backup.Add(new File { Id = Guid.NewGuid(), Name = "one.txt", Data = [1] });
        // The first backup is disposed before a second file is added, so the file checked after
        // restore only comes back if the later backup picks up that addition.
        backup.Backup().Dispose();
        var second = new File { Id = Guid.NewGuid(), Name = "two.txt", Data = [2] };
        backup.Add(second);
        byte[] data;
        // The backup is disposable, so its stream is copied into a byte array inside the using
        // blocks for the bytes to outlive them.
        using (var local = backup.Backup())
        using (var stream = local.ToStream())
        using (var copy = new MemoryStream())
        {
            stream.CopyTo(copy);
            data = copy.ToArray();
        }

        // Deleting the customers first means the row found afterwards can only have come back
        // through Restore, which takes a File carrying just the bytes.
        customer.DeleteAll();
        BackupFile.Restore(new File { Data = data });

        Assert.Equal([1], customer.Walk());
        Assert.Equal("Berlin", customer.City);
        Assert.Equal([2], server.Database.Read(second).Data);
    }

    /// <summary>
    /// Builds a one-page A4 PDF with PdfPig that draws the text in 12-point Helvetica, so the text
    /// search has real page content.
    /// </summary>
    private static byte[] Pdf(string text)
    {
        var builder = new PdfDocumentBuilder();
        var font = builder.AddStandard14Font(Standard14Font.Helvetica);
        builder.AddPage(PageSize.A4).AddText(text, 12, new PdfPoint(25, 700), font);
        return builder.Build();
    }

    [Fact]
    public void PdfIsSearchedAndEncrypted()
    {
        TestServer.Start();
        var file = new File { Name = "a.pdf", Data = Pdf("Invoice 42") };
        Assert.True(file.PdfDocumentContainsText("Invoice 42"));
        Assert.False(file.PdfDocumentContainsText("Receipt"));

        // After encryption the bytes no longer open without a password, while the same password
        // still opens the single page.
        file.EncryptPdf("secret");

        Assert.ThrowsAny<Exception>(() => PdfDocument.Open(file.Data).Dispose());
        using var opened = PdfDocument.Open(file.Data, new ParsingOptions { Password = "secret" });
        Assert.Equal(1, opened.NumberOfPages);
    }

    [Fact]
    public void MailLandsInThePickupFolder()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        TestServer.Start(new StandInSettings { MailPickupFolder = folder });
        var helper = new Helper();
        Assert.True(helper.IsEmailAvailable);

        helper.SendEmail("bob@example.org", "Bob", "Your invoice", "See attachment",
            new File { Name = "invoice.txt", Data = Encoding.UTF8.GetBytes("42") });

        // Assert.Single requires exactly one .eml file, whose raw text must carry the recipient,
        // the subject header and the attachment name.
        var mail = System.IO.File.ReadAllText(Assert.Single(Directory.GetFiles(folder, "*.eml")));
        Assert.Contains("bob@example.org", mail);
        Assert.Contains("Subject: Your invoice", mail);
        Assert.Contains("invoice.txt", mail);
        Directory.Delete(folder, true);
    }

    [Fact]
    public void DownloadHandsOnTheFileAndEndsTheRun()
    {
        var server = TestServer.Start();
        var file = new File { Name = "a.txt", Data = [1] };
        Assert.Throws<ControllerExitException>(() => new Helper().Download(file));
        Assert.Equal(("DownloadFile", (object)file), server.Action.Shown.Single());
    }

    [Fact]
    public void AggregationReportIsExportedAsItsTree()
    {
        TestServer.Start();
        // Export writes the aggregation as JSON mirroring its tree: Title Q1, Total 12.5 and a
        // Lines array whose first Item is Apple.
        var file = new SalesController().Export();
        var tree = JsonDocument.Parse(file.Data).RootElement;
        Assert.Equal("Q1", tree.GetProperty("Title").GetString());
        Assert.Equal(12.5m, tree.GetProperty("Total").GetDecimal());
        Assert.Equal("Apple", tree.GetProperty("Lines")[0].GetProperty("Item").GetString());
    }

    [Fact]
    public void UnsetStringOfAnAggregationIsEmpty()
    {
        TestServer.Start();
        Assert.Equal(string.Empty, new SalesLine().Item);
    }

    [Fact]
    public void ErrorBeforeAggregationReachesTheCaller()
    {
        TestServer.Start();
        // Refuse makes Aggregate fail before aggregating, and the exact
        // ControllerValidationException with its message reaches the caller.
        var error = Assert.Throws<ControllerValidationException>(() => new SalesController { Refuse = true }.Aggregate());
        Assert.Equal("No sales", error.Message);
    }

    [Fact]
    public void ReportDataIsExportedWithItsParts()
    {
        TestServer.Start();
        var data = new ReportData { SubParts = [new DataPart { Name = "Head", Points = { ["Title"] = "Q1" } }] };
        var file = new Helper().ExportReport(data, "sales", "sales.json");
        var parts = JsonDocument.Parse(file.Data).RootElement.GetProperty("SubParts");
        Assert.Equal("sales.json", file.Name);
        Assert.Equal("Q1", parts[0].GetProperty("Points").GetProperty("Title").GetString());
    }

    [Fact]
    public void ViewIsShownWithItsFlags()
    {
        var server = TestServer.Start();
        var card = new CustomerCard();
        // Show records the card itself as the shown value and ends the run, and the card's
        // ViewProperties report it as insertable but not deletable.
        Assert.Throws<ControllerExitException>(card.Show);
        Assert.Same(card, server.Action.Shown.Single().Value);
        Assert.False(card.ViewProperties.IsDeletable);
        Assert.True(card.ViewProperties.IsInsertable);
    }

    [Fact]
    public void AssistantIsShownAndStepsByName()
    {
        var server = TestServer.Start();
        var assistant = new RefundAssistant { Amount = 5m };
        Assert.Throws<ControllerExitException>(assistant.Show);
        Assert.Equal("ShowAssistant", server.Action.Shown.Single().Action);
        // GoToStep resolves the step name Confirm to step id 2 and signals the jump by throwing
        // AssistantStepException.
        Assert.Equal(2, Assert.Throws<AssistantStepException>(() => assistant.GoToStep("Confirm")).StepId);
    }

    [Fact]
    public void ChatBotErrorIsSentThenEndsTheRun()
    {
        var server = TestServer.Start();
        Assert.Throws<ControllerExitException>(() => new SupportBot().Refuse("refunds"));
        Assert.Equal(("SendMessage", (object)"No refunds today"), server.Action.Shown.Single());
    }
}
