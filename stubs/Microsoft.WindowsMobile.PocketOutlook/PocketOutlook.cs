// Replaces Microsoft.WindowsMobile.PocketOutlook (the Windows Mobile e-mail client, a host
// program): a plain stand-in with one e-mail account whose compose form prints the message's
// subject and attachments on standard output.
using System;
using System.Collections.Generic;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public class EmailAccount
    {
        public string Name { get; private set; }

        public EmailAccount(string name)
        {
            Name = name;
        }
    }

    public class OutlookSession : IDisposable
    {
        /// <summary>
        /// One fixed account here, unlike the real session, which lists the device's accounts.
        /// </summary>
        private readonly List<EmailAccount> emailAccounts = new List<EmailAccount> { new EmailAccount("Outlook E-mail") };

        public List<EmailAccount> EmailAccounts
        {
            get { return emailAccounts; }
        }

        public void Dispose()
        {
        }
    }

    public class Attachment
    {
        public string FileName { get; private set; }

        public Attachment(string filePath)
        {
            FileName = filePath;
        }
    }

    public class EmailMessage
    {
        private readonly List<Attachment> attachments = new List<Attachment>();

        public string Subject { get; set; }

        public List<Attachment> Attachments
        {
            get { return attachments; }
        }
    }

    public static class MessagingApplication
    {
        /// <summary>
        /// Only prints a line, where the real call opens the device's compose form.
        /// </summary>
        public static void DisplayComposeForm(EmailMessage message)
        {
            List<string> files = message.Attachments.ConvertAll(a => a.FileName);
            Console.WriteLine("E-mail compose form: subject \"{0}\", attachment {1}", message.Subject, String.Join(", ", files.ToArray()));
        }
    }
}
