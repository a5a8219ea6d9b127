using System;
using System.IO;
using System.Net.Sockets;

namespace HTTP
{
    /// <summary>
    /// Simple connection to the server.
    /// </summary>
    public class HttpConnection : IDisposable
    {
        /// <summary>
        /// The Host that made active connection.
        /// </summary>
        public String host;

        /// <summary>
        /// The port to connect to.
        /// </summary>
        public Int32 port;

        /// <summary>
        /// Active TCP connection, active socket.
        /// </summary>
        public TcpClient client;

        /// <summary>
        /// stream to from the service.
        /// </summary>
        public Stream stream;

        /// <summary>
        /// This blocks until connected. The stream is not assigned here.
        /// </summary>
        public void Connect()
        {
            client = new TcpClient();
            client.Connect(host, port);
        }

        /// <summary>
        /// The stream must have been assigned before this runs. It closes the stream first, then
        /// the socket while the client still holds it, then the client.
        /// </summary>
        public void Dispose()
        {
            stream.Dispose();
            client.Client.Close();
            client.Close();
        }
    }
}
