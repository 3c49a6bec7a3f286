/*
 * Sends one mail through SmtpClient in a single call, turning any exception into a false result
 * with its message text, so callers never see a throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace Cyronex.Utils
{
  public static class SmtpUtils
  {
    /// <summary>
    /// Sends one mail to the comma-separated recipients, with the files attached. Returns false
    /// with the reason in error when it cannot be sent. sslBackCompatibility also allows the old
    /// TLS 1.0/1.1 protocols on an SSL connection.
    /// </summary>
    public static bool SendMail(string host, uint port, bool useAuth, string login, string password, bool enableSsl,
      bool sslBackCompatibility, string sender, string recipients, string subject, Encoding subjectEncoding,
      string body, Encoding bodyEncoding, bool isBodyHtml, List<string> attachments, out string error)
    {
      error = "";
      try
      {
        // The setting is process-wide and is not reset afterwards, so the added protocols stay
        // allowed for every later connection.
        if (enableSsl && sslBackCompatibility)
          ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls | SecurityProtocolType.Tls11;
        // Both are disposed even when Send throws, which also closes the attachment files.
        using (var message = new MailMessage())
        using (var client = new SmtpClient(host, (int)port))
        {
          message.From = new MailAddress(sender);
          // Blank entries are skipped: "a@x, ,b@x," gives two recipients.
          foreach (string to in recipients.Split(',').Select(r => r.Trim()).Where(r => r.Length > 0))
            message.To.Add(to);
          message.Subject = subject;
          message.SubjectEncoding = subjectEncoding;
          message.Body = body;
          message.BodyEncoding = bodyEncoding;
          message.IsBodyHtml = isBodyHtml;
          // A null list means no attachments.
          foreach (string file in attachments ?? new List<string>())
            message.Attachments.Add(new Attachment(file));
          client.EnableSsl = enableSsl;
          if (useAuth)
            client.Credentials = new NetworkCredential(login, password);
          client.Send(message);
        }
        return true;
      }
      catch (Exception e)
      {
        // Appends the inner message, which often holds the underlying socket or server reason.
        error = e.InnerException == null ? e.Message : e.Message + " " + e.InnerException.Message;
        return false;
      }
    }
  }
}
