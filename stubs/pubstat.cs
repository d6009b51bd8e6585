// Stand-in for the pubstat web service, which can't be reached here: an HTTP proxy on 127.0.0.1
// only. Point http_proxy (or WebRequest.DefaultWebProxy) at it; whatever host is asked, it
// answers a pb query from the records of a data file, one a line:
// racer track car split1 split2 split3 laptime lapcount timestamp
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace Stubs
{
    public class pubstat
    {
        public int port;
        private string idk;
        private string[] records;
        private TcpListener listener;
        private DateTime lastQuery = DateTime.MinValue;

        // port 0 takes a free one
        public pubstat(int pPort, string pIdk, string pDataFile)
        {
            idk = pIdk;
            records = File.ReadAllLines(pDataFile);
            listener = new TcpListener(IPAddress.Loopback, pPort);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Thread thread = new Thread(serve);
            thread.IsBackground = true;
            thread.Start();
        }

        static void Main(string[] args)
        {
            new pubstat(int.Parse(args[0]), args[1], args[2]);
            Console.WriteLine("pubstat stand-in on 127.0.0.1:" + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        private void serve()
        {
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream);
                    // request line: GET http://host/path?query HTTP/1.1
                    string target = reader.ReadLine().Split(' ')[1];
                    while (reader.ReadLine() != "")
                        ;
                    byte[] body = Encoding.ASCII.GetBytes(answer(HttpUtility.ParseQueryString(new Uri(target).Query)));
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                }
            }
        }

        private string answer(NameValueCollection query)
        {
            if (query["idk"] != idk)
                return "Invalid Ident-Key";
            DateTime now = DateTime.UtcNow;
            bool tooQuick = now - lastQuery < TimeSpan.FromSeconds(5);
            lastQuery = now;
            if (tooQuick)
                return "can't reload this page that quickly after another";

            StringBuilder lines = new StringBuilder();
            foreach (string record in records)
            {
                // the racer's records without the racer column
                int space = record.IndexOf(' ');
                if (query["action"] == "pb" && space > 0 && record.Substring(0, space) == query["racer"])
                    lines.Append(record.Substring(space + 1) + "\n");
            }
            return lines.ToString();
        }
    }
}
