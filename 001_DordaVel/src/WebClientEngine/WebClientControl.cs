/*
 * Posts JSON over HTTP to a remote server through one WebClient, both to test whether the server
 * answers and to register board settings. Each public method builds its URL from a format string
 * in application settings, then calls WebServiceSend. WebServiceSend uploads UTF-8 bytes and turns
 * any WebException into a plain Exception with a readable message. The JSON Content-Type header is
 * set once, in the constructor.
 */
using RenvoVan.Models.InteractiveBoard;
using RenvoVan.Serializers;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace DordaVel.WebClientEngine
{
    public class WebClientControl
    {
        private WebClient WebServiceClient;
        public WebClientControl()
        {
            WebServiceClient = new WebClient();
            WebServiceClient.Headers["Content-Type"] = "application/json";
        }
        /// <summary>
        /// Validate Connection with Remote Server, Is it available yet?
        /// If Server Information did not enter, the Application Settings will use.
        /// </summary>
        public bool HealthCheckServer(WebServerEngine.Models.ServerInfo Server = null)
        {
            // With no server given, the address and port come from a ServerInfo loaded from saved
            // settings.
            if (Server == null)
            {
                Server = new WebServerEngine.Models.ServerInfo();
                Server.LoadSettings();
            }
            // The address, port and GuidPrivate fill positions 0, 1 and 2 of the HealthCheckUrl
            // format.
            string url = string.Format(Properties.Settings.Default.HealthCheckUrl,Server.IpAddress,Server.Port, Properties.Settings.Default.GuidPrivate.ToString());
            try
            {
                // An empty body is posted; any failure, including an error status, gives false
                // with no reason.
                WebServiceSend(string.Empty, url);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Send Board Settings to Remote Server.
        /// </summary>
        public string RegisterBoard(BoardSetting BoardSettings)
        {
            // Address and port come from the board settings themselves, not from ServerInfo.
            string url = string.Format(Properties.Settings.Default.RegisterBoardUrl,BoardSettings.ServerAddress,BoardSettings.ServerPort);
            string request = JsonClassSerializer.Serialize(BoardSettings);
            return WebServiceSend(request, url);
        }
        private string WebServiceSend(string Request, string Url)
        {
            try
            {
                // UploadData without a method name sends POST; the reply bytes are decoded as
                // UTF-8.
                byte[] response = WebServiceClient.UploadData(Url, Encoding.UTF8.GetBytes(Request));
                return Encoding.UTF8.GetString(response);
            }
            catch (WebException wex)
            {
                // Only the message text is carried; the new Exception has no inner exception.
                throw new Exception(GenerateErrorMessage(wex));
            }
        }
        private string WebServiceSendString(string Request, string Url)
        {
            return WebServiceClient.UploadString(Url,"POST",Request);
        }
        private string GenerateErrorMessage(WebException Wex)
        {
            string message = "WebClient Error " + Wex.Message + Environment.NewLine;
            // Only a protocol error has a response to read, so a 404 adds "Status Code :NotFound",
            // the description and the body.
            if (Wex.Status == WebExceptionStatus.ProtocolError)
            {
                message += string.Format("Status Code :{0}{1}Status Description : {2}{3}", ((HttpWebResponse)Wex.Response).StatusCode,Environment.NewLine, ((HttpWebResponse)Wex.Response).StatusDescription, Environment.NewLine);
                using (var sr = new StreamReader(((HttpWebResponse)Wex.Response).GetResponseStream()))
                {
                    message += "Content: " + sr.ReadToEnd();
                }
            }
            return message;
        }
    }
}
