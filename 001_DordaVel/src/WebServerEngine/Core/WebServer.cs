/*
 * Starts the OWIN-hosted Web API on port 35350 for every host name; Stop disposes the host.
 */
using Microsoft.Owin.Hosting;
using System;

namespace DordaVel.WebServerEngine.Core
{
    public class WebServer
    {
        static IDisposable Server;
        public static void Start()
        {
            Server = WebApp.Start<WebServerStartupConfig>("http://*:35350/");
        }

        public static void Stop()
        {
            // Safe to call before Start: a null host is skipped.
            Server?.Dispose();
        }
    }
}
