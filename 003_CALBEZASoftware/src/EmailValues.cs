/*
 * Holds the settings for one email: subject and body, the To, Cc and Bcc recipient lists, the
 * sender, the SMTP server and port, an optional login, and whether the body is HTML.
 * _CALBEZA_Email reads these values when it sends.
 */
namespace _CALBEZA_Software
{
    public class EmailValues
    {
        public const int SMTP_PORT_DEFAULT = 25;

        public string Subject = "";
        public string Body = "";
        /// <summary>
        /// ToAddress, CcAddress and BccAddress may each hold several addresses separated by commas
        /// or semicolons, because SendViaSmtp splits them on both characters.
        /// </summary>
        public string ToAddress = "";
        public string CcAddress = "";
        public string BccAddress = "";
        public string FromAddress = "";
        public string Server = "";
        public int Port = SMTP_PORT_DEFAULT;
        public string Domain = "";
        public bool AuthenticationRequired = false;
        public string Username = "";
        public string Password = "";
        public bool IsHtml = false;


        // default constructor
        public EmailValues() { }

        /// <summary>
        /// Copy constructor: it takes every field from the source, so the new object can be changed
        /// without affecting the source.
        /// </summary>
        public EmailValues(EmailValues emailValues)
        {
            Subject = emailValues.Subject;
            Body = emailValues.Body;
            ToAddress = emailValues.ToAddress;
            CcAddress = emailValues.CcAddress;
            BccAddress = emailValues.BccAddress;
            FromAddress = emailValues.FromAddress;
            Server = emailValues.Server;
            Port = emailValues.Port;
            Domain = emailValues.Domain;
            AuthenticationRequired = emailValues.AuthenticationRequired;
            Username = emailValues.Username;
            Password = emailValues.Password;

            IsHtml = emailValues.IsHtml;
            return;
        }
    }
}
