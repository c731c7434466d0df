// Stand-in for Xamarin.Essentials' Email: composing a mail hands it to the device
// (DeviceHandoff kind "mail", "to: ...; subject: ...").
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum EmailBodyFormat
    {
        PlainText,
        Html
    }

    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public EmailBodyFormat BodyFormat { get; set; }

        public List<string> To { get; set; } = new List<string>();
    }

    public static class Email
    {
        public static Task ComposeAsync(string subject, string body, params string[] to)
        {
            return ComposeAsync(new EmailMessage
            {
                Subject = subject,
                Body = body,
                To = new List<string>(to ?? new string[0])
            });
        }

        public static Task ComposeAsync(EmailMessage message)
        {
            // Records only the recipients and subject with DeviceHandoff, dropping body and
            // format, where Xamarin.Essentials opens the device's mail composer.
            DeviceHandoff.Hand("mail", "to: " + string.Join(", ", message.To ?? new List<string>()) + "; subject: " + message.Subject);
            return Task.CompletedTask;
        }
    }
}
