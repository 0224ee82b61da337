/*
 * Tests the boot library's error reporting: how ExceptionLogger classes and passes on exceptions,
 * what ExceptionUpload sends and shows, and which Windows Forms dialogs StandardMessageFactory
 * opens. Most tests install a RecordingMessageFactory and compare its recorded calls, written as
 * their parts joined by a bar. Upload tests start an ErrorReportServer on a free loopback port and
 * point the static ExceptionUpload.ErrorUploadServer at it, so those test classes reset it to null
 * in Dispose. Shop.Domain gives an exception thrown outside the NakedObjects namespaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using log4net;
using log4net.Appender;
using log4net.Config;
using NakedObjects.Architecture;
using NakedObjects.Architecture.Persist;
using NakedObjects.Core.Util;
using NakedObjects.Reflector.DotNet.Reflect.Util;
using Xunit;
using Assert = Xunit.Assert;

namespace Shop {
    public static class Domain {
        /// <summary>
        /// NoInlining keeps Fail as its own frame, so the trace records the throw inside
        /// Shop.Domain rather than in its caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Fail() {
            throw new InvalidOperationException("domain rule broken");
        }
    }
}

namespace NakedObjects.Boot.Tests {
    public class ExceptionLoggerTests {
        /// <summary>
        /// Returns what the action threw, or null if it returned normally; an exception that has
        /// been thrown carries a stack trace, unlike one that was only constructed.
        /// </summary>
        private static Exception Thrown(Action action) {
            try {
                action();
            }
            catch (Exception e) {
                return e;
            }
            return null;
        }

        /// <summary>
        /// Installs a fresh recording factory before logging; Assert.Single then requires exactly
        /// one call and returns it.
        /// </summary>
        private static string Logged(Exception exception) {
            RecordingMessageFactory factory = RecordingMessageFactory.Install();
            ExceptionLogger.LogException(exception);
            return Assert.Single(factory.Calls);
        }

        [Fact]
        public void DatabaseErrorsAreSplitAtTheFirstNewlineAndInvokeExceptionsUnwrapped() {
            // Trace: "Row changed\nKey 7\nTable X" splits at its first newline into "Row changed"
            // and "Key 7\nTable X", and the InvokeException wrapper is expected to be looked
            // through to its ConcurrencyException. With no newline, as in "Not saved", the last
            // part is empty.
            Assert.Equal("Concurrency Error|Row changed|Key 7\nTable X", Logged(new InvokeException(new ConcurrencyException("Row changed\nKey 7\nTable X"))));
            Assert.Equal("Data Update Error|Not saved|", Logged(new DataUpdateException("Not saved")));
        }

        [Fact]
        public void ExceptionsAreClassedByTypeThenByWhereTheyWereThrown() {
            // The first two are expected to be classed by type whatever their origin; the last two
            // by where they were thrown: the lambda lies in a NakedObjects namespace, Fail in
            // Shop.
            Assert.Equal("Error|a|Application", Logged(Thrown(() => throw new NakedObjectApplicationException("a"))));
            Assert.Equal("Error|s|NakedObjects", Logged(Thrown(() => throw new NakedObjectSystemException("s"))));
            Assert.Equal("Error|n|NakedObjects", Logged(Thrown(() => throw new InvalidOperationException("n"))));
            Assert.Equal("Error|domain rule broken|Application", Logged(Thrown(Shop.Domain.Fail)));
        }

        [Fact]
        public void NoDialogExceptionLoggerWritesThroughLog4Net() {
            var appender = new MemoryAppender();
            // Sends the logger's log4net repository to the memory appender so the events can be
            // read back.
            BasicConfigurator.Configure(LogManager.GetRepository(typeof (NoDialogExceptionLogger).Assembly), appender);
            new NoDialogExceptionLogger().ShowException("Title", new Exception("boom"), ExceptionType.NakedObjects);
            new NoDialogExceptionLogger().Message("Note", "saved", MessageIcon.None);
            // Expected: the title with the exception's message, then title and text joined by " :
            // " with no exception, which the empty part after the bar shows.
            Assert.Equal(new[] {"Title|boom", "Note : saved|"}, appender.GetEvents().Select(e => e.RenderedMessage + "|" + e.ExceptionObject?.Message));
        }
    }

    public class ExceptionUploadTests : IDisposable {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so each test starts with a newly
        /// installed factory and no recorded calls.
        /// </summary>
        private readonly RecordingMessageFactory factory = RecordingMessageFactory.Install();

        public void Dispose() {
            // ErrorUploadServer is static; without this reset, one test's address would carry over
            // into later tests.
            ExceptionUpload.ErrorUploadServer = null;
        }

        [Fact]
        public void DetailsShowTheFieldsAndTheMessageButNoTrace() {
            string details = new ExceptionUpload("It broke", "at Somewhere").Details();
            // Expects the user line, a blank line, then the message, with the trace left out.
            Assert.Contains("\nuser: " + Environment.UserName + "\n\nIt broke\n", details);
            Assert.DoesNotContain("Somewhere", details);
        }

        [Fact]
        public void UploadPostsTheReportAndShowsTheAnswer() {
            using (var server = new ErrorReportServer()) {
                ExceptionUpload.ErrorUploadServer = server.Address;
                // Notes is expected to arrive at the server as the note field, and the trace as
                // the trace field.
                new ExceptionUpload("It broke", "at Somewhere") {Notes = "clicked save"}.Upload();
                Assert.Equal("Upload Complete|Report 1 received: It broke", Assert.Single(factory.Calls));
                Assert.Equal("at Somewhere clicked save", server.Reports.Single()["trace"] + " " + server.Reports.Single()["note"]);
            }
        }

        [Fact]
        public void AFailedUploadIsShownAndThrown() {
            // Disposing closes the listener, so the address names a port where nothing listens and
            // the post fails.
            var server = new ErrorReportServer();
            server.Dispose();
            ExceptionUpload.ErrorUploadServer = server.Address;
            // Expects the UploadException to be passed on after the Upload Failed message has been
            // shown.
            Assert.Throws<UploadException>(() => new ExceptionUpload("It broke", "").Upload());
            Assert.StartsWith("Upload Failed|", Assert.Single(factory.Calls));
        }

        [Fact]
        public void ANullServerRestoresTheDefault() {
            ExceptionUpload.ErrorUploadServer = "http://localhost/";
            Assert.False(ExceptionUpload.IsUploadToDefaultServer());
            ExceptionUpload.ErrorUploadServer = null;
            Assert.True(ExceptionUpload.IsUploadToDefaultServer());
        }
    }

    public class StandardMessageFactoryTests : IDisposable {
        private readonly RecordingMessageFactory factory = RecordingMessageFactory.Install();

        public void Dispose() {
            ExceptionUpload.ErrorUploadServer = null;
        }

        /// <summary>Answers each dialog that opens with the next answer, and returns their titles.</summary>
        private static List<string> Answering(Action show, params DialogResult[] answers) {
            var open = new List<Form>();
            // A Windows Forms timer raises Tick through the thread's message loop, which a modal
            // dialog keeps running, so the handler can answer the dialog while show() blocks.
            var timer = new Timer {Interval = 100};
            timer.Tick += (sender, e) => {
                // ToList copies the open forms first. Forms seen on earlier ticks are skipped, so
                // the n-th new form gets answers[n-1] once. Setting DialogResult on a modal form
                // closes it.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList().Where(f => !open.Contains(f))) {
                    open.Add(form);
                    form.DialogResult = answers[open.Count - 1];
                }
            };
            timer.Start();
            try {
                show();
            }
            finally {
                timer.Dispose();
            }
            // Titles are read after the forms have closed, in the order they were first seen.
            return open.Select(form => form.Text).ToList();
        }

        private static Exception SystemError() {
            try {
                throw new InvalidOperationException("framework fault");
            }
            catch (Exception e) {
                return e;
            }
        }

        [Fact]
        public void AnApplicationErrorShowsAWarning() {
            // Expects a single dialog titled Application Error, not the passed title "Error".
            Assert.Equal(new[] {"Application Error"}, Answering(() => new StandardMessageFactory().ShowException("Error", new Exception("bad"), ExceptionType.Application), DialogResult.OK));
        }

        [Fact]
        public void ASystemErrorOffersToUploadAndYesUploads() {
            using (var server = new ErrorReportServer()) {
                ExceptionUpload.ErrorUploadServer = server.Address;
                Assert.Equal(new[] {"Send Error Report?"}, Answering(() => new StandardMessageFactory().ShowException("Error", SystemError(), ExceptionType.NakedObjects), DialogResult.Yes));
                // Expects the uploaded message to be the exception message followed by its type in
                // brackets.
                Assert.Equal("Upload Complete|Report 1 received: framework fault (System.InvalidOperationException)", Assert.Single(factory.Calls));
            }
        }

        [Fact]
        public void ASystemErrorAnsweredNoShowsTheFullTrace() {
            // Answering No to the upload offer is expected to open a second dialog titled with the
            // exception's type name and to upload nothing, so no call is recorded.
            Assert.Equal(new[] {"Send Error Report?", "System.InvalidOperationException"},
                         Answering(() => new StandardMessageFactory().ShowException("Error", SystemError(), ExceptionType.System), DialogResult.No, DialogResult.OK));
            Assert.Empty(factory.Calls);
        }
    }
}
