/*
 * Parses one HTTP response from a raw stream. ReadFrom reads the status line and collects header
 * lines up to the first empty one. It then fills the body by chunked encoding, by Content-Length,
 * or by reading until the stream ends, and Bytes and Text expose that body afterwards. ReadLine
 * and Copy are the byte-level readers beneath it, and both throw HTTPException when the connection
 * ends early.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace HTTP
{
    public class Response : BaseHTTP
    {
        public int status;
        public String message;
        public Headers headers = new Headers();
        private byte[] bytes;

        public byte[] Bytes
        {
            get { return bytes; }
        }

        public String Text
        {
            get { return bytes == null ? null : Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>
        /// Reads the status line, the headers and the body: by Content-Length, chunked, or to the
        /// end of the stream.
        /// </summary>
        public void ReadFrom(Stream stream)
        {
            // With at most three parts, "HTTP/1.1 404 Not Found" gives "404" and "Not Found",
            // keeping spaces in the reason. A line without a reason leaves message empty.
            String[] statusLine = ReadLine(stream).Split(new char[] { ' ' }, 3);
            status = int.Parse(statusLine[1]);
            message = statusLine.Length > 2 ? statusLine[2] : String.Empty;

            String line;
            while ((line = ReadLine(stream)).Length > 0)
            {
                int colon = line.IndexOf(':');
                headers.Add(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim());
            }

            MemoryStream body = new MemoryStream();
            if (headers.Get("Transfer-Encoding").ToLower().Contains("chunked"))
            {
                int size;
                // A size line such as "1a;name=x" drops the extension and reads hex 1a, giving 26
                // bytes. The ReadLine after each Copy consumes the line break that follows the
                // chunk's data, and a size of 0 ends the loop.
                while ((size = int.Parse(ReadLine(stream).Split(';')[0].Trim(), NumberStyles.HexNumber)) > 0)
                {
                    Copy(stream, body, size);
                    ReadLine(stream);
                }
                // This skips any trailer header lines up to the empty line that ends the message.
                while (ReadLine(stream).Length > 0)
                {
                }
            }
            else if (headers.Contains("Content-Length"))
            {
                Copy(stream, body, int.Parse(headers.Get("Content-Length")));
            }
            else
            {
                // With neither chunking nor a length, the body is whatever arrives until the
                // server closes the connection.
                stream.CopyTo(body);
            }
            bytes = body.ToArray();
        }

        private static void Copy(Stream from, Stream to, int count)
        {
            byte[] buffer = new byte[count];
            int offset = 0;
            while (offset < count)
            {
                int read = from.Read(buffer, offset, count - offset);
                if (read <= 0)
                {
                    throw new HTTPException("connection closed before the whole body came");
                }
                offset += read;
            }
            to.Write(buffer, 0, count);
        }

        private static String ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
            {
                if (b != '\r')
                {
                    line.Append((char)b);
                }
            }
            // Only an empty read at end of stream throws. A last line without a line break is
            // returned as it is, and every '\r' has been dropped.
            if (b < 0 && line.Length == 0)
            {
                throw new HTTPException("connection closed");
            }
            return line.ToString();
        }
    }
}
