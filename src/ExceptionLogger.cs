using System;
using System.Diagnostics;
using NakedObjects.Architecture;
using NakedObjects.Architecture.Persist;
using NakedObjects.Architecture.Util;
using NakedObjects.Core.Util;
using NakedObjects.Reflector.DotNet.Reflect.Util;
using NakedObjects.Resources;

namespace NakedObjects.Boot {
    public static class ExceptionLogger {
        /// <summary>
        /// Starts with the log-only factory; clients replace it with a dialog-based one through the
        /// property below.
        /// </summary>
        private static IMessageBoxFactory messageBoxFactory = new NoDialogExceptionLogger();

        public static IMessageBoxFactory MessageBoxFactory {
            get { return messageBoxFactory; }
            set { messageBoxFactory = value; }
        }

        public static void LogException(Exception exception) {
            LogException(exception, false);
        }

        /// <summary>
        /// Concurrency and update failures become database errors, an InvokeException is unwrapped
        /// to its inner cause, and everything else is classified by ClassifyAndLogException.
        /// </summary>
        public static void LogException(Exception exception, bool alwaysUpload) {
            Exception inner = exception.InnerException;

            // Specialize kinds of NakedObject exceptions
            if (exception is ConcurrencyException || exception is DataUpdateException) {
                string title = exception is ConcurrencyException ? Resources.NakedObjects.ConcurrencyTitle : Resources.NakedObjects.DataUpdateTitle;

                string message, details;
                ExtractMessageAndDetails(exception, out message, out details);
                MessageBoxFactory.ShowDatabaseError(title, message, details);
            }

                // Extract inner information about missing assemblies, but only if not associating with a reflection error
                // because a bug in reflection may in return cause the wrong cause to be identified
            else if (exception is InvokeException && inner != null) {
                // Recursion goes one level per wrapped InvokeException, so a chain of them is
                // unwrapped down to the first non-invoke cause.
                LogException(inner, alwaysUpload);
            }
            else {
                ClassifyAndLogException(exception);
            }
        }

        /// <summary>
        /// Splits at the first newline: "Row changed\nKey 7\nTable X" gives message "Row changed"
        /// and details "Key 7\nTable X"; with no newline, details are empty.
        /// </summary>
        private static void ExtractMessageAndDetails(Exception exception, out string message, out string details) {
            string allMessage = exception.Message;
            int pos = allMessage.IndexOf("\n");
            if (pos >= 0) {
                message = allMessage.Substring(0, pos);
                details = allMessage.Substring(pos + 1);
            }
            else {
                message = allMessage;
                details = string.Empty;
            }
        }

        /// <summary>
        /// The deepest recorded frame is where the exception was thrown, and its declaring
        /// namespace decides the type when the exception class does not.
        /// </summary>
        private static void ClassifyAndLogException(Exception exception) {
            var type = ExceptionType.Application;
            var t = new StackTrace(exception);
            // Frame 0 is where the exception was thrown; one that was never thrown has no frames.
            Type reflectedType = t.GetFrame(0).GetMethod().ReflectedType;

            if (reflectedType != null) {
                string nameSpace = reflectedType.Namespace;
                if (exception is NakedObjectApplicationException) {
                    type = ExceptionType.Application;
                }
                else if (exception is NakedObjectSystemException) {
                    type = ExceptionType.NakedObjects;
                }
                else if (nameSpace.StartsWith("NakedObjects.")) {
                    type = ExceptionType.NakedObjects;
                }
            }

            Console.WriteLine(exception.Message);
            Console.WriteLine(exception.StackTrace);

            messageBoxFactory.ShowException(Resources.NakedObjects.Error, exception, type);
        }
    }
}
