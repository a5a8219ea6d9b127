/*
 * Sends one HTTP/1.1 request with an empty body on a thread-pool thread. Send clears the last
 * results and queues Exchange. The caller polls isDone and then reads response or exception.
 * Exchange connects and wraps the stream in TLS for https. It writes the request line, Host, the
 * caller's headers and Content-Length: 0, then parses the reply with Response.ReadFrom.
 */
using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace HTTP
{
    /// <summary>
    /// One HTTP/1.1 exchange, done on a background thread; poll isDone, then read response or
    /// exception.
    /// </summary>
    public class Request : BaseHTTP
    {
        public String method;
        public Uri uri;
        public Headers headers = new Headers();
        public Response response;
        public Exception exception;

        /// <summary>
        /// The field is volatile, so a thread that sees done turn true also sees the response and
        /// exception written before it.
        /// </summary>
        private volatile bool done;

        public Request(String method, String url)
        {
            this.method = method;
            this.uri = new Uri(url);
        }

        public bool isDone
        {
            get { return done; }
        }

        public void Send()
        {
            done = false;
            response = null;
            exception = null;
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    Exchange();
                }
                catch (Exception e)
                {
                    exception = e;
                }
                // This is set after the catch, so isDone turns true on failure as well as on
                // success.
                done = true;
            });
        }

        private void Exchange()
        {
            HttpConnection connection = new HttpConnection() { host = uri.Host, port = uri.Port };
            try
            {
                connection.Connect();
            }
            catch (SocketException e)
            {
                // Named by the socket's error alone, so that it can be looked up as a text key.
                throw new HTTPException(e.SocketErrorCode.ToString());
            }
            Stream stream = connection.client.GetStream();
            if (uri.Scheme == Uri.UriSchemeHttps)
            {
                SslStream ssl = new SslStream(stream);
                ssl.AuthenticateAsClient(uri.Host);
                stream = ssl;
            }
            connection.stream = stream;

            try
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(Encoding.ASCII.GetBytes(method + " " + uri.PathAndQuery + " HTTP/1.1"));
                writer.Write(EOL);
                writer.Write(Encoding.ASCII.GetBytes("Host: " + uri.Authority));
                writer.Write(EOL);
                headers.Write(writer);
                writer.Write(Encoding.ASCII.GetBytes("Content-Length: 0"));
                writer.Write(EOL);
                writer.Write(EOL);
                writer.Flush();

                Response result = new Response();
                result.ReadFrom(stream);
                response = result;
                // A status of 400 or more keeps the parsed response and also sets exception. For
                // example, 404 Not Found gives the message "404 Not Found" with the body still
                // readable.
                if (result.status >= 400)
                {
                    exception = new HTTPException(result.status + " " + result.message);
                }
            }
            finally
            {
                // The connection is disposed also when writing or reading throws, and that
                // exception then reaches Send's catch.
                connection.Dispose();
            }
        }
    }
}
