/*
 * Implements the message-box interface by writing to a log4net logger instead of showing dialogs.
 * ExceptionLogger uses it until another factory is assigned.
 */
using System;
using log4net;
using log4net.Config;
using log4net.Util;

namespace NakedObjects.Boot {
    public class NoDialogExceptionLogger : IMessageBoxFactory {
        private static readonly ILog LOG = LogManager.GetLogger(typeof (NoDialogExceptionLogger));

        #region IMessageBoxFactory Members

        public void ShowException(string title, Exception exception, ExceptionType type) {
            LOG.Error(title, exception);
        }

        public void ShowDatabaseError(string title, string message, string details) {
            LOG.ErrorFormat("Database error: {0} Message: {1} Details: {2} ", title, message, details);
        }

        public void Message(string title, string message, MessageIcon icon) {
            // Every message is logged as a warning, whatever icon is given.
            LOG.WarnFormat("{0} : {1}", title, message);
        }

        /// <summary>
        /// Help text is discarded.
        /// </summary>
        public void Help(string title, string helpText) {}

        #endregion
    }
}
