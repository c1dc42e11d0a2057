/*
 * Holds the server address and port; both stay null and 0 until LoadSettings copies them from
 * settings.
 */
namespace DordaVel.WebServerEngine.Models
{
    public class ServerInfo
    {
        public string IpAddress { get; set; }
        public int Port { get; set; }

        public void LoadSettings()
        {
            IpAddress = Properties.Settings.Default.ServerAddress;
            Port = Properties.Settings.Default.ServerPort;
        }
    }
}
