// Stand-in for the error-report server that ExceptionUpload posts to: an HTTP listener on this
// machine's loopback address that takes a form POSTed to log.php, keeps it and answers with a line
// made from it. Tests and runs point ExceptionUpload.ErrorUploadServer at Address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace NakedObjects.Core.Util {
    public class ErrorReportServer : IDisposable {
        private readonly HttpListener listener = new HttpListener();
        private readonly List<NameValueCollection> reports = new List<NameValueCollection>();

        public ErrorReportServer() {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Address = "http://127.0.0.1:" + ((IPEndPoint) probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(Address);
            listener.Start();
            new Thread(Serve) {IsBackground = true}.Start();
        }

        /// <summary>The server's address, ending with a slash.</summary>
        public string Address { get; private set; }

        public IList<NameValueCollection> Reports {
            get { lock (reports) return new List<NameValueCollection>(reports); }
        }

        public void Dispose() {
            listener.Close();
        }

        private void Serve() {
            while (listener.IsListening) {
                HttpListenerContext context;
                try {
                    context = listener.GetContext();
                }
                catch (Exception) {
                    return; // closed
                }
                string answer = "";
                if (context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath == "/log.php") {
                    using (var reader = new StreamReader(context.Request.InputStream)) {
                        NameValueCollection report = HttpUtility.ParseQueryString(reader.ReadToEnd());
                        lock (reports) {
                            reports.Add(report);
                            answer = "Report " + reports.Count + " received: " + report["message"];
                        }
                    }
                }
                else {
                    context.Response.StatusCode = 404;
                }
                byte[] body = Encoding.UTF8.GetBytes(answer);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
