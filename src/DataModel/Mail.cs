/*
 * Holds an e-mail's sender, recipient, carbon copy and blind carbon copy addresses, header text,
 * body content and file attachments.
 */
using System.Net.Mail;

namespace Cysaria.Tasman.Api.DataModel
{
  public class Mail
  {
    public MailAddress Sender { get; set; }
    public List<MailAddress> Recipients { get; set; } = new List<MailAddress>();
    public List<MailAddress> CarbonCopies { get; set; } = new List<MailAddress>();
    public List<MailAddress> BlindCarbonCopies { get; set; } = new List<MailAddress>();
    public string Header { get; set; }
    public string Content { get; set; }
    public File[] Attachment { get; set; }
  }
}
