using Cysaria.ReportEngine.Model;
using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Util;
using System.Collections.Generic;
using ReportData = Cysaria.Tasman.Api.DataModel.ReportData;

namespace Cysaria.Tasman.Api.ServerInterfaces;

/// <summary>
/// 
/// </summary>
public interface IActionInterface : IApiSingleInstance
{
    /// <summary>
    /// 
    /// </summary>
    bool EmailIsAvailable { get; }

    /// <summary>
    /// 
    /// </summary>
    ChatStatus ChatStatus { get; }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="viewController"></param>
    void ShowView(ModelController viewController);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="aggregationController"></param>
    void ShowReport(AggregationController aggregationController);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="aggregationController"></param>
    void PrintReport(AggregationController aggregationController);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="aggregationController"></param>
    File ExportReport(AggregationController aggregationController);

    /// <summary>
    /// 
    /// </summary>
    File ExportModernReport(ReportData data, string reportName, string filename = null);

    /// <summary>
    /// 
    /// </summary>
    File ExportDynamicReport(ReportData reportData, Template reportTemplate, string filename = null);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="assistantController"></param>
    void ShowAssistant(AssistantController assistantController);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="message"></param>
    void ShowMessage(string message);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="file"></param>
    void DownloadFile(File file);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="file"></param>
    void DirectDownloadFile(File file);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="mail"></param>
    void SendEmail(Mail mail);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="recipientAddress"></param>
    /// <param name="recipientName"></param>
    /// <param name="header"></param>
    /// <param name="content"></param>
    /// <param name="attachments"></param>
    void SendEmail(string recipientAddress, string recipientName, string header, string content, params File[] attachments);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="backupModels"></param>
    /// <param name="backupSettings"></param>
    LocalFile CreateBackup(List<BackupModel> backupModels, BackupSettings backupSettings);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="data"></param>
    void Restore(byte[] data);

    /// <summary>
    /// 
    /// </summary>
    void Refresh();

    /// <summary>
    /// 
    /// </summary>
    /// <param name="text"></param>
    /// <param name="data"></param>
    bool PdfDocumentContainsText(string text, byte[] data);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="password"></param>
    /// <param name="data"></param>
    byte[] EncryptPdf(string password, byte[] data);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="password"></param>
    /// <param name="files"></param>
    byte[] CreateZip(string password, List<File> files);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="file"></param>
    /// <param name="password"></param>
    ZipFile ExtractZip(File file, string password);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="message">Shown message in the chat window</param>
    /// <param name="waitForInput">Is input needed to continue</param>
    /// <param name="options">Possible input - if 0, one text field must be shown</param>
    void SendMessage(string message, bool waitForInput = false, params string[] options);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="conversationName"></param>
    void StartConversation(string conversationName);

    /// <summary>
    /// 
    /// </summary>
    /// <param name="conversation"></param>
    void StartConversation(Conversation conversation);

    /// <summary>
    /// 
    /// </summary>
    void StreamFile(string fileName, System.Action<System.IO.Stream> streamAction);
}
