// Replaces the Windows Mobile device and host programs Next2Me (and PocketShopping's About link) drive: the phone (telephony),
// the SMS sender, the Pocket Outlook contacts and e-mail client, and the web browser. Each is a
// plain stand-in that takes the call and prints one line on standard output saying what was done.
using System;

namespace DeviceStandIns
{
    public static class Phone
    {
        public static void Talk(string phoneNumber)
        {
            Console.WriteLine("Phone: dialling {0}", phoneNumber);
        }
    }

    public static class Sms
    {
        public static void Send(string phoneNumber, string text)
        {
            Console.WriteLine("SMS: sent to {0}: \"{1}\"", phoneNumber, text);
        }
    }

    public static class Contacts
    {
        public static void Add(string name, string street, string city, string region, string country, string phoneNumber, string email)
        {
            Console.WriteLine("Contacts: added \"{0}\", {1}, {2}, {3}, {4}, phone {5}, e-mail {6}", name, street, city, region, country, phoneNumber, email);
        }
    }

    public static class EMail
    {
        /// <summary>
        /// Number of e-mail accounts set up on the device; the stand-in has one.
        /// </summary>
        public static int AccountCount { get { return 1; } }

        public static void Send(string to, string subject, string body)
        {
            Console.WriteLine("E-mail: sent to {0}, subject \"{1}\", body \"{2}\"", to, subject, body);
        }
    }

    public static class Browser
    {
        public static void Open(string url)
        {
            Console.WriteLine("Browser: opened {0}", url);
        }
    }
}
