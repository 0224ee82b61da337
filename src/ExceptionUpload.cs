/*
 * Collects environment details and an error message into form fields, formats them for display and
 * posts them to an error-collection server. The constructor fills the fields, Details renders them
 * for a dialog, and Upload adds the note and sends them. The server address is shared by all
 * instances.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using NakedObjects.Architecture.Util;
using NakedObjects.Core.Util;
using NakedObjects.Resources;

namespace NakedObjects.Boot {
    public class ExceptionUpload {
        private const string domainName = "vendor.example";
        private const string errorsUrl = "http://errors.vendor.example/";
        /// <summary>
        /// This field is static, so setting ErrorUploadServer changes the target for every later
        /// upload. Setting it to null restores the default.
        /// </summary>
        private static string errorUploadServer = errorsUrl;

        private readonly NameValueCollection data = new NameValueCollection();
        private string notes = "";

        public ExceptionUpload(string message, string details) {
            // set variables
            data["distribution"] = AboutNakedObjects.FrameworkName;
            data["version"] = AboutNakedObjects.FrameworkVersion;
            data["serialnumber"] = "";
            data["clr"] = ExceptionUtils.GetCLRInfo();
            data["os"] = ExceptionUtils.GetOSInfo();
            data["culture"] = CultureInfo.CurrentCulture.ToString();
            data["uiculture"] = CultureInfo.CurrentUICulture.ToString();
            data["processor"] = ExceptionUtils.GetProcessorInfo();
            data["user"] = Environment.UserName;
            data["message"] = message;
            data["trace"] = details;
        }

        public static string ErrorUploadServer {
            set { errorUploadServer = value ?? errorsUrl; }
        }

        public string Notes {
            set { notes = value; }
        }

        public static bool IsUploadToDefaultServer() {
            return errorsUrl.Equals(errorUploadServer);
        }

        public string Details() {
            string m = "";
            // Keys come back in the order they were added. The message is set off by blank lines,
            // the trace is left out, and each other field is shown as name: value. The note is
            // added only by Upload, so it does not appear here before an upload.
            foreach (string name in data) {
                if (name.Equals("message")) {
                    m += "\n" + data[name] + "\n";
                }
                else if (!name.Equals("trace")) {
                    m += name + ": " + data[name] + "\n";
                }
            }
            return m;
        }

        public void Upload() {
            // Notes must be set before this call, because the note is read only here.
            data["note"] = notes;

            try {
                string uploadUrl = errorUploadServer + "log.php";
                string result = HttpConnection.PostRequest(data, uploadUrl);
                if (!string.IsNullOrEmpty(result)) {
                    ExceptionLogger.MessageBoxFactory.Message(Resources.NakedObjects.UploadComplete, result, MessageIcon.None);
                }
            }
            catch (UploadException ex) {
                // Only UploadException is caught here; it is reported and then rethrown. Any other
                // failure passes up without a message.
                ExceptionLogger.MessageBoxFactory.Message(Resources.NakedObjects.UploadFailed, ex.Message, MessageIcon.None);
                throw ex;
            }
        }
    }
}
