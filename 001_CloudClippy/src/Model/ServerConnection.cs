using System;
using System.Linq;

using System.Windows;
using System.Net;
using System.Net.NetworkInformation;


namespace CloudClippy.Model
{
    /// <summary>
    /// Singleton-class for getting the url of the server, which answers (-> url of the service)
    /// </summary>
    internal class ServerConnection
    {
        #region Singleton
        /// <summary>
        /// Created eagerly on first use of the class. The private constructor keeps this the only
        /// instance.
        /// </summary>
        private static ServerConnection serverConnection = new ServerConnection();
        private ServerConnection() { }
        public static ServerConnection Instance
        {
            get { return serverConnection; }
        }
        #endregion // Singleton

        #region members
        /// <summary>
        /// Contains the server url of the service
        /// </summary>
        private String serverUrl;
        private String parentUrl { get { return Properties.Settings.Default.ConnectionUrl; } }

        /// <summary>
        /// Contains the server url of the service
        /// </summary>
        public String ServerUrl
        {
            get
            {

                return serverUrl;
            }

            set
            {
                this.serverUrl = value;
            }
        }
        #endregion //members

        #region public Members

        /// <summary>
        /// Gets the connection url from parent url
        /// </summary>
        public void GetConnection()
        {
            // The configured URL answers with the service URL as its body. An empty body throws
            // ConnectionException. A failed download surfaces as WebException from the client.
            WebClient client = new WebClient();
            serverUrl = client.DownloadString(parentUrl);

            if (serverUrl == null || serverUrl.Length <= 0)
            {
                throw new ConnectionException();
            }

        }

        #endregion // public Members

    }
}
