/*
 * Checks the HTML page that Monitor writes for a named section. Each test builds the page through
 * the Page helper, which runs WritePage into an in-memory stream and reads the text back, then
 * looks for expected fragments. The tests cover how the events section numbers and trims posted
 * events, text drawn from a started system, the link bar of debug options, and HTML encoding of
 * the section name.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using NakedObjects.Core.NakedObjectsSystem;
using Xunit;

namespace NakedObjects.Boot.Tests {
    public class MonitorTests {
        private readonly Monitor monitor = new Monitor();
        private readonly NakedObjectsSystem system = new NakedObjectsSystem {AuthenticatorInstaller = new ExplorationAuthenticationInstaller("ann bob")};

        /// <summary>
        /// The writer is disposed before the bytes are read so its buffered text is flushed into
        /// the stream; MemoryStream.ToArray still works after the stream is closed.
        /// </summary>
        private string Page(string section) {
            var stream = new MemoryStream();
            using (var writer = new StreamWriter(stream)) {
                monitor.WritePage(section, writer);
            }
            return System.Text.Encoding.UTF8.GetString(stream.ToArray());
        }

        [Fact]
        public void TheEventsPageNumbersTheEventsAndKeepsTheLast51() {
            // Events 0 to 51 are posted (52 in all), and the page is expected to start at "0.
            // event 1" and end at "50. event 51", so the oldest event is dropped and the 51 kept
            // are renumbered from zero.
            for (int i = 0; i < 52; i++) {
                monitor.PostEvent(new MonitorEvent("event " + i));
            }
            string page = Page("Events");
            // Carriage returns are stripped so the check holds whichever line ending the writer
            // emits.
            Assert.Contains("<pre>\n0. event 1\n", page.Replace("\r", ""));
            Assert.Contains("50. event 51\n</pre>", page.Replace("\r", ""));
        }

        [Fact]
        public void OtherSectionsComeFromTheTargetSystem() {
            system.Start();
            Assert.Contains("<h1>Overview</h1>", Page(""));
            Assert.Contains("Authenticator: Exploration Authenticator", Page(""));
            Assert.Contains("Logon names: ann bob", Page("Authentication"));
        }

        [Fact]
        public void TheLinkBarNamesEverySectionAboveAndBelowTheOutput() {
            monitor.Target = system;
            string page = Page("Overview");
            foreach (string option in NakedObjectsSystem.DebugOptions()) {
                string link = "<a href=\"monitor?" + HttpUtility.UrlEncode(option) + "\">" + HttpUtility.HtmlEncode(option) + "</a>";
                // Each option must appear exactly twice, once in the bar above the output and once
                // below, with the option URL-encoded in the href and HTML-encoded in the link
                // text.
                Assert.Equal(2, Regex.Matches(page, Regex.Escape(link)).Count);
            }
        }

        [Fact]
        public void ASectionNameIsHtmlEncoded() {
            monitor.Target = system;
            // A name holding < and & shows that both the title and the heading encode it.
            string page = Page("a<b&c");
            Assert.Contains("<TITLE>NOF System Monitor - a&lt;b&amp;c</TITLE>", page);
            Assert.Contains("<h1>a&lt;b&amp;c</h1>", page);
        }
    }
}
