/*
 * Stands in for the message box factory so that nothing is shown and each report ExceptionLogger
 * makes is kept as a string the tests can assert on. Install sets the recorder as
 * ExceptionLogger's static factory and returns it.
 */
using System;
using System.Collections.Generic;

namespace NakedObjects.Boot.Tests {
    /// <summary>Records each call as "title|message|details" or "title|type".</summary>
    public class RecordingMessageFactory : IMessageBoxFactory {
        public readonly List<string> Calls = new List<string>();

        /// <summary>
        /// The factory is static, so it stays installed after the test that called Install.
        /// </summary>
        public static RecordingMessageFactory Install() {
            var factory = new RecordingMessageFactory();
            ExceptionLogger.MessageBoxFactory = factory;
            return factory;
        }

        /// <summary>
        /// The type is appended by its enum name, giving for example "Error|no
        /// display|NakedObjects".
        /// </summary>
        public void ShowException(string title, Exception exception, ExceptionType type) {
            Calls.Add(title + "|" + exception.Message + "|" + type);
        }

        public void ShowDatabaseError(string title, string message, string details) {
            Calls.Add(title + "|" + message + "|" + details);
        }

        public void Message(string title, string message, MessageIcon icon) {
            Calls.Add(title + "|" + message);
        }

        /// <summary>
        /// Help calls leave no entry in Calls.
        /// </summary>
        public void Help(string title, string helpText) {}
    }
}
