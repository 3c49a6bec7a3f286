/*
 * SMTP server settings and their XML form as the attributes of one smtp element. Reading drops
 * fields whose flag is switched off. A round trip through ToXElement and FromXElement, as Clone
 * does, clears login and password when UseAuth is false, and clears SSLBackCompatibility when
 * EnableSSL is false.
 */
using System.Xml.Linq;
using Cyronex.Utils;

namespace MXreport.Scheduler
{
    public class SmtpSettings
    {
        string host = string.Empty;

        public string Host
        {
            get => host;
            set => host = value;
        }

        /// <summary>
        /// Port 25 is the default for a new object only; FromXElement overwrites it with whatever
        /// the port attribute holds.
        /// </summary>
        uint port = 25;

        public uint Port
        {
            get => port;
            set => port = value;
        }

        public bool UseAuth { get; set; }

        string login = string.Empty;

        public string Login
        {
            get => login;
            set => login = value;
        }

        string password = string.Empty;

        public string Password
        {
            get => password;
            set => password = value;
        }

        string senderAddress = string.Empty;

        public string SenderAddress
        {
            get => senderAddress;
            set => senderAddress = value;
        }



        public bool EnableSSL { get; set; }

        public bool SSLBackCompatibility { get; set; }




        public SmtpSettings Clone()
        {
            return SmtpSettings.FromXElement(ToXElement());
        }

        public XElement ToXElement()
        {
            return new XElement("smtp",
                new XAttribute("host", Host),
                new XAttribute("port", Port),
                new XAttribute("useAuth", UseAuth),
                new XAttribute("login", Login),
                new XAttribute("password", Password),
                new XAttribute("sender", SenderAddress),

                new XAttribute("enableSSL", EnableSSL),
                new XAttribute("SSLBackCompatibility", SSLBackCompatibility));
        }

        public static SmtpSettings FromXElement(XElement xSmtp)
        {
            var smtp = new SmtpSettings();

            // A missing smtp element gives the defaults: empty strings, port 25 and every flag
            // off.
            if (xSmtp == null)
            {
                return smtp;
            }

            smtp.Host = XmlUtils.SafeAttribute(xSmtp, "host");
            // The attribute is read as int and cast to uint.
            smtp.Port = (uint)XmlUtils.SafeAttributeInt(xSmtp, "port");
            smtp.SenderAddress = XmlUtils.SafeAttribute(xSmtp, "sender");
            smtp.UseAuth = XmlUtils.SafeAttributeBool(xSmtp, "useAuth");
            if (smtp.UseAuth)
            {
                smtp.Login = XmlUtils.SafeAttribute(xSmtp, "login");
                smtp.Password = XmlUtils.SafeAttribute(xSmtp, "password");
            }
            else
            {
                smtp.Login = string.Empty;
                smtp.Password = string.Empty;
            }

            smtp.EnableSSL = XmlUtils.SafeAttributeBool(xSmtp, "enableSSL");
            if (smtp.EnableSSL)
            {
                // Reads with an explicit false default when the attribute is absent.
                smtp.SSLBackCompatibility = XmlUtils.SafeAttributeBool(xSmtp, "SSLBackCompatibility", false);
            }
            else
            {
                smtp.SSLBackCompatibility = false;
            }

            return smtp;
        }
    }
}
