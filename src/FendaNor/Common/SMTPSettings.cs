/*
 * Plain settings holder for an SMTP server connection, with its credentials and an SSL flag.
 */
namespace FendaNor.Common
{
    public class SMTPSettings
    {
        public string Host { get; set; }
        public int Port { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool UseSSL { get; set; }
    }
}
