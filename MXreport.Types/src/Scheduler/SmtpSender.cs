/*
 * Sends a mail by passing each field of an SmtpSettings, together with the message parts, to
 * SmtpUtils.SendMail, returning its success flag and error message unchanged.
 */
using System.Collections.Generic;
using System.Text;

namespace MXreport.Scheduler
{
    public class SmtpSender
    {
        /// <summary>
        /// The password is passed as the object holds it; settings loaded through SchedulerConfig
        /// hold it decrypted.
        /// </summary>
        public static bool SendMail(SmtpSettings smtpSettings, string recipientAddresses, string subject, Encoding subjectEncoding, string body, Encoding bodyEncoding, bool isBodyHtml, List<string> outputFiles, out string errorMessage)
        {
            return Cyronex.Utils.SmtpUtils.SendMail(smtpSettings.Host, smtpSettings.Port, smtpSettings.UseAuth, smtpSettings.Login, smtpSettings.Password, smtpSettings.EnableSSL, smtpSettings.SSLBackCompatibility, smtpSettings.SenderAddress, recipientAddresses, subject, subjectEncoding, body, bodyEncoding, isBodyHtml, outputFiles, out errorMessage);
        }
    }
}
