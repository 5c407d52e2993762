using System;
using System.Configuration;
using System.Net;

namespace BridaVel.valriLix.eCukai.ServicePersistance.Tests
{
    public class ECukaiServerFixture : IDisposable
    {
        /// <summary>
        /// Starts the ECukaiServer listener at cukai_server_url once per test class, and Dispose
        /// stops it.
        /// </summary>
        private readonly HttpListener listener = ECukaiServer.Program.Start(ConfigurationManager.AppSettings["cukai_server_url"]);

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
