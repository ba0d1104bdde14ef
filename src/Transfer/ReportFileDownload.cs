namespace Cysaria.Tasman.Api.Transfer
{
    /// <summary>
    /// Can be used to encapsulate the information of a reportfile-download which can be returned as ActionResult.
    /// </summary>
    public class ReportFileDownload
    {
        /// <summary>
        /// The byte-stream to download.
        /// </summary>
        public byte[] ReportFile { get; set; }

        /// <summary>
        /// The XML string-stream to download.
        /// </summary>
        public string XmlFile { get; set; }

        /// <summary>
        /// The most outer name of the XmlFile. Is the start of downloaded file, in addition to the downloaded format's extension (for instance ".pdf").
        /// </summary>
        public string DataMember { get; set; }
    }
}
