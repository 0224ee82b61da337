/*
 * Defines how errors and messages are classified and shown, plus a Windows Forms implementation
 * that displays them in message boxes. Application exceptions get a plain warning. Other kinds
 * offer to upload an error report built by ExceptionUpload, with a choice to upload, view the full
 * trace, or cancel.
 */
using System;
using System.Windows.Forms;
using NakedObjects.Architecture.Util;
using NakedObjects.Resources;

namespace NakedObjects.Boot {
    /// <summary>
    /// ExceptionLogger chooses the type from the exception type and the namespace of the method
    /// that threw. Only Application is shown without an upload offer.
    /// </summary>
    public enum ExceptionType {
        Application,
        NakedObjects,
        System
    }


    public enum MessageIcon {
        Error,
        Warning,
        Exclamation,
        ConcurrencyError,
        Help,
        None
    }

    public interface IMessageBoxFactory {
        void ShowException(string title, Exception exception, ExceptionType type);
        void ShowDatabaseError(string title, string message, string details);
        void Message(string title, string message, MessageIcon icon);
        void Help(string title, string helpText);
    }

    public class StandardMessageFactory : IMessageBoxFactory {
        public void ShowException(string title, Exception exception, ExceptionType type) {
            if (type == ExceptionType.Application) {
                string message = exception.Message + "\n\n" + exception.StackTrace;
                MessageBox.Show(message, Resources.NakedObjects.ApplicationErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else {
                // only upload on system errors
                var upload = new ExceptionUpload(exception.Message + " (" + exception.GetType().FullName + ")", exception.StackTrace);
                // The dialog text is the standard message followed by the upload fields from
                // Details, which leave out the trace.
                string message = Resources.NakedObjects.ExceptionMessage;
                message += upload.Details();
                //append stacktrace
                string stackTrace = exception.InnerException == null ? ExceptionUtils.GetFullStackTrace(exception) : ExceptionUtils.GetFullStackTrace(exception.InnerException);
                // can't show all of stacktrace due to dialogbox limit that can't be changed/
                string[] lines = stackTrace.Split(new[] {Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 1; i < lines.Length && i < 5; i++) {
                    message += lines[i] + "\n";
                }
                if (lines.Length > 5) {
                    message += "...\n";
                }
                message += Resources.NakedObjects.UploadMessage;
                DialogResult result = MessageBox.Show(message, Resources.NakedObjects.UploadTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // The No answer shows the outer exception's full trace, while the preview above
                // used the inner exception's trace when there is one.
                string fullStackTrace = ExceptionUtils.GetFullStackTrace(exception);
                // Yes uploads, No shows the full details, and Cancel closes with no further
                // action.
                if (result == DialogResult.Yes) {
                    // Upload reports its own outcome and rethrows UploadException, which then
                    // passes out of this method.
                    upload.Upload();
                }
                else if (result == DialogResult.No) {
                    message = exception.Message + "\n\n" + fullStackTrace;
                    MessageBox.Show(message, exception.GetType().FullName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Only the message is shown; the details are not.
        /// </summary>
        public void ShowDatabaseError(string title, string message, string details) {
            MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public void Message(string title, string message, MessageIcon icon) {
            MessageBoxIcon messageBoxIcon;
            switch (icon) {
                case MessageIcon.Error:
                    messageBoxIcon = MessageBoxIcon.Error;
                    break;
                case MessageIcon.Exclamation:
                    messageBoxIcon = MessageBoxIcon.Exclamation;
                    break;
                case MessageIcon.Warning:
                    messageBoxIcon = MessageBoxIcon.Warning;
                    break;
                case MessageIcon.None:
                    messageBoxIcon = MessageBoxIcon.None;
                    break;
                // ConcurrencyError and Help have no case of their own and fall through to the
                // Information icon.
                default:
                    messageBoxIcon = MessageBoxIcon.Information;
                    break;
            }
            MessageBox.Show(message, title, MessageBoxButtons.OK, messageBoxIcon);
        }

        public void Help(string title, string helpText) {
            MessageBox.Show(helpText, title);
        }
    }
}
