/*
 * Sends an email built from an EmailValues object, by SMTP unless another EmailType is asked for.
 * The SMTP path checks the required settings, builds a MailMessage with the recipients, optional
 * attachments and body, and hands it to SmtpClient. Every outcome passes through Return, which
 * stores a message in LastResultStr next to the returned _CALBEZA.Result. Attachments are set with
 * FileToAttach or FilesToAttachList before calling Send.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using System.Net.Mime;

namespace _CALBEZA_Software
{

    public class _CALBEZA_Email
    {
        public const string Version = "1.0.0.0";
        private _CALBEZA _CALBEZA;

        private string _LastResultStr = "";
        public string LastResultStr
        {
            get
            {
                return (_LastResultStr);
            }
        }

        private string _FileToAttach = "";
        private List<string> _FilesToAttachList = null;
        /// <summary>
        /// Held by reference, so changes the caller makes to the object before calling Send are
        /// used.
        /// </summary>
        private EmailValues _EmailValues;

        /// <summary>
        /// Stores the given message, or the standard text for the code when no message is given. It
        /// then passes the code through so a caller can record and return in one step.
        /// </summary>
        private _CALBEZA.Result Return(_CALBEZA.Result result, string resultStr = "")
        {
            if (resultStr.Length == 0)
                _LastResultStr = _CALBEZA.ResultStr(result);
            else
                _LastResultStr = resultStr;
            return (result);
        }

        public string FileToAttach
        {
            get
            {
                return _FileToAttach;
            }
            set
            {
                _FileToAttach = value;
            }
        }
        public List<string> FilesToAttachList
        {
            get
            {
                return _FilesToAttachList;
            }
            set
            {
                _FilesToAttachList = value;
            }
        }

        public _CALBEZA_Email(EmailValues values)
        {
            _CALBEZA = new _CALBEZA();
            _EmailValues = values;
        }

        public _CALBEZA.Result Send()
        {
            // With no type given, mail goes by SMTP.
            _CALBEZA.Result result = Send(EmailType.SMTP);
            return result;
        }

        public _CALBEZA.Result Send(EmailType type)
        {
            _CALBEZA.Result result;
            // Only EmailType.Outlook takes the other route, and every other type goes by SMTP.
            if (type == EmailType.Outlook)
            {
                result = SendViaOutlook();
            }
            else
            {
                result = SendViaSmtp();
            }
            return result;
        }

        private _CALBEZA.Result SendViaSmtp()
        {
            _LastResultStr = "";
            // Server, To and From must all be non-empty. Otherwise nothing is built and Incomplete
            // is returned with its standard text.
            if (_EmailValues.Server.Length == 0 || _EmailValues.ToAddress.Length == 0 || _EmailValues.FromAddress.Length == 0)
            {
                return (Return(_CALBEZA.Result.Incomplete));
            }

            Attachment deleteAttachment = null;

            try
            {
                MailMessage msg = new MailMessage();

                msg.From = new MailAddress(_EmailValues.FromAddress);

                string[] SplitToValue = _EmailValues.ToAddress.Split(',', ';');
                foreach (string to in SplitToValue)
                {
                    msg.To.Add(new MailAddress(to));
                }

                if (_EmailValues.CcAddress.Length > 0)
                {
                    string[] SplitCcValue = _EmailValues.CcAddress.Split(',', ';');
                    foreach (string cc in SplitCcValue)
                    {
                        msg.CC.Add(new MailAddress(cc));
                    }
                }

                if (_EmailValues.BccAddress.Length > 0)
                {
                    string[] SplitBccValue = _EmailValues.BccAddress.Split(',', ';');
                    foreach (string bcc in SplitBccValue)
                    {
                        msg.Bcc.Add(new MailAddress(bcc));
                    }
                }

                msg.Subject = _EmailValues.Subject;

                // The single file and the list can both be used. Each file is attached as
                // application/octet-stream, with its file-system creation, write and access times
                // copied into the content disposition.
                if (_FileToAttach.Length > 0)
                {
                    deleteAttachment = new Attachment(_FileToAttach, MediaTypeNames.Application.Octet);
                    ContentDisposition disposition = deleteAttachment.ContentDisposition;
                    disposition.CreationDate = File.GetCreationTime(_FileToAttach);
                    disposition.ModificationDate = File.GetLastWriteTime(_FileToAttach);
                    disposition.ReadDate = File.GetLastAccessTime(_FileToAttach);
                    msg.Attachments.Add(deleteAttachment);
                }

                if (_FilesToAttachList != null)
                {
                    foreach (string fileAttached in _FilesToAttachList)
                    {
                        deleteAttachment = new Attachment(fileAttached, MediaTypeNames.Application.Octet);
                        ContentDisposition disposition = deleteAttachment.ContentDisposition;
                        disposition.CreationDate = File.GetCreationTime(fileAttached);
                        disposition.ModificationDate = File.GetLastWriteTime(fileAttached);
                        disposition.ReadDate = File.GetLastAccessTime(fileAttached);
                        msg.Attachments.Add(deleteAttachment);
                    }
                }

                msg.IsBodyHtml = _EmailValues.IsHtml;
                msg.Body = _EmailValues.Body;

                //
                // SMTP version here
                //
                SmtpClient smtp = new SmtpClient(_EmailValues.Server);
                // Credentials are set only when AuthenticationRequired is true. Otherwise
                // SmtpClient's defaults apply.
                smtp.Port = _EmailValues.Port;

                if (_EmailValues.AuthenticationRequired)
                {
                    smtp.Credentials = new System.Net.NetworkCredential(_EmailValues.Username, _EmailValues.Password);
                }

                // A failure while sending returns its exception message through Return. Failures
                // while building the message, such as a bad address or a missing attachment file,
                // reach the outer catch instead.
                try
                {
                    smtp.Send(msg);
                }
                catch (Exception exc)
                {
                    return (Return(_CALBEZA.Result.Exception, exc.Message));
                }

                if (deleteAttachment != null)
                    deleteAttachment.Dispose();
            }
            catch (Exception exc)
            {
                if (deleteAttachment != null)
                    deleteAttachment.Dispose();
                return (Return(_CALBEZA.Result.Exception, exc.Message));
            }

            return (Return(_CALBEZA.Result.OK));
        }

        /// <summary>
        /// Always returns NotImplemented and leaves its standard text in LastResultStr.
        /// </summary>
        private _CALBEZA.Result SendViaOutlook()
        {
            _CALBEZA.Result result = Return(_CALBEZA.Result.NotImplemented);
            return (result);
        }
    }
}
