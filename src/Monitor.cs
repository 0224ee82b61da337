/*
 * Serves a simple HTML debug monitor. It registers itself as a listener when constructed and keeps
 * a short rolling buffer of posted events. Each page either lists those events or asks the target
 * system for a named debug section. Target must be set before any section other than Events is
 * requested.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using NakedObjects.Architecture.Util;
using NakedObjects.Core.NakedObjectsSystem;
using NakedObjects.Core.Util;

namespace NakedObjects.Boot {
    public class Monitor : IMonitorListener {
        private readonly IList<MonitorEvent> events = new List<MonitorEvent>();
        private NakedObjectsSystem target;

        public Monitor() {
            Core.NakedObjectsSystem.Monitor.AddListener(this);
        }

        #region IMonitorListener Members

        public virtual NakedObjectsSystem Target {
            set { target = value; }
        }

        public virtual void PostEvent(MonitorEvent monitorEvent) {
            // The count is checked before adding, so the buffer holds at most 51 events: at 51 the
            // oldest is dropped and the new event takes its place.
            if (events.Count > 50) {
                events.RemoveAt(0);
            }
            events.Add(monitorEvent);
        }

        public virtual void WritePage(string section, StreamWriter writer) {
            Assert.AssertNotNull(section);
            Assert.AssertNotNull(writer);

            // An empty section name selects the Overview page. The heading is also the section key
            // passed to the target.
            string heading = section.Equals("") ? "Overview" : section;
            string encodedHeading = HttpUtility.HtmlEncode(heading);
            writer.WriteLine("<HTML><HEAD><TITLE>NOF System Monitor - " + encodedHeading + "</TITLE></HEAD>");
            writer.WriteLine("<BODY>");
            writer.WriteLine("<h1>" + encodedHeading + "</h1>");
            // Builds one link per debug option, separated by bars, with each option URL-encoded in
            // the query. The same row is written above and below the content.
            var sb = new StringBuilder("<p>");
            string[] options = NakedObjectsSystem.DebugOptions();
            for (int i = 0; i < options.Length; i++) {
                if (i > 0) {
                    sb.Append(" | ");
                }
                sb.Append("<a href=\"monitor?");
                sb.Append(HttpUtility.UrlEncode(options[i]));
                sb.Append("\">");
                sb.Append(HttpUtility.HtmlEncode(options[i]));
                sb.Append("</a>");
            }
            sb.Append("</p>");
            writer.WriteLine(sb);
            writer.WriteLine("<pre>");
            DebugString monitor;
            if (heading.Equals("Events")) {
                int count = 0;
                foreach (MonitorEvent monitorEvent in events) {
                    writer.WriteLine((count++) + ". " + monitorEvent);
                }
            }
            else {
                monitor = new DebugString();
                target.Debug(heading, monitor);
                writer.WriteLine(monitor.ToString());
            }
            writer.WriteLine("</pre>");
            writer.WriteLine(sb);
            writer.WriteLine("</BODY></HTML>");
        }

        #endregion
    }
}
