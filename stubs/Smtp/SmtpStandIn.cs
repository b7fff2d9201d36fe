// Stand-in for the shop's mail server (SMTP): accepts every mail on a loopback port and keeps it,
// its headers and its (decoded) body; as a program it writes each mail into a folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Tiger.EShop.Stubs
{
    public class SmtpStandIn
    {
        private readonly TcpListener _listener;
        private readonly Task _server;

        /// <summary>The mails received so far: headers, a blank line, then the body.</summary>
        public readonly List<string> Mails = new List<string>();

        public event Action<string> Received;

        public SmtpStandIn(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            _server = Task.Run(() =>
            {
                try
                {
                    while (true)
                        using (TcpClient client = _listener.AcceptTcpClient())
                            Serve(client);
                }
                catch (Exception) { }   // the listener stopped
            });
        }

        private void Serve(TcpClient client)
        {
            StreamReader reader = new StreamReader(client.GetStream());
            StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
            List<string> lines = null;
            writer.WriteLine("220 stand-in");
            for (string line; (line = reader.ReadLine()) != null && !line.StartsWith("QUIT");)
            {
                if (lines == null && line.StartsWith("DATA")) { lines = new List<string>(); writer.WriteLine("354 go on"); continue; }
                if (lines != null && line != ".") { lines.Add(line); continue; }
                if (lines != null)
                {
                    int blank = lines.IndexOf("");
                    string body = string.Concat(lines.Skip(blank + 1));
                    string mail = string.Join("\n", lines.Take(blank)) + "\n\n" + (lines.Contains("Content-Transfer-Encoding: base64") ? Encoding.UTF8.GetString(Convert.FromBase64String(body)) : body);
                    lock (Mails)
                        Mails.Add(mail);
                    Received?.Invoke(mail);
                    lines = null;
                }
                writer.WriteLine("250 OK");
            }
            writer.WriteLine("221 bye");
        }

        public void Stop()
        {
            _listener.Stop();
            _server.Wait(5000);
        }

        /// <summary>SmtpStandIn.exe PORT FOLDER: keeps each mail as FOLDER/mail-N.txt until it is stopped.</summary>
        public static void Main(string[] args)
        {
            string folder = args.Length > 1 ? args[1] : ".";
            int n = 0;
            SmtpStandIn smtp = new SmtpStandIn(args.Length > 0 ? int.Parse(args[0]) : 2525);
            smtp.Received += mail => File.WriteAllText(Path.Combine(folder, "mail-" + (++n) + ".txt"), mail);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
