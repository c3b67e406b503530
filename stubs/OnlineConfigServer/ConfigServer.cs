// Stand-in for the online-config web service: a small HTTP server on the loopback address answering
// GET /onlineconfig/config.php?appkey=KEY with the ad settings stored for that key in config.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace OnlineConfigServer
{
    public class ConfigServer
    {
        const string ConfigPath = "/onlineconfig/config.php";
        readonly TcpListener listener;
        readonly Dictionary<string, string> configs = new Dictionary<string, string>();

        public string Url { get; }

        ConfigServer(int port)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "OnlineConfigServer", "config.json");
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                foreach (JsonProperty p in doc.RootElement.EnumerateObject()) configs[p.Name] = p.Value.GetRawText();
            }
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + ConfigPath + "?appkey=";
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>Port 0 picks a free port; Url tells which.</summary>
        public static ConfigServer Start(int port = 0)
        {
            return new ConfigServer(port);
        }

        public void Stop()
        {
            listener.Stop();
        }

        void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                {
                    return; // stopped
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(client));
            }
        }

        void Answer(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string[] request = (reader.ReadLine() ?? "").Split(' ');
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { } // headers
                    string body = null;
                    if (request.Length >= 2 && request[0] == "GET")
                    {
                        string[] target = request[1].Split('?', 2);
                        if (target[0] == ConfigPath && target.Length == 2)
                        {
                            foreach (string pair in target[1].Split('&'))
                            {
                                string[] kv = pair.Split('=', 2);
                                if (kv[0] == "appkey" && kv.Length == 2) configs.TryGetValue(Uri.UnescapeDataString(kv[1]), out body);
                            }
                        }
                    }
                    byte[] content = Encoding.UTF8.GetBytes(body ?? "not found");
                    string head = (body != null ? "HTTP/1.1 200 OK\r\nContent-Type: application/json" : "HTTP/1.1 404 Not Found\r\nContent-Type: text/plain")
                        + "\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    stream.Write(content, 0, content.Length);
                }
                catch (IOException)
                {
                    // the client went away
                }
            }
        }
    }
}
