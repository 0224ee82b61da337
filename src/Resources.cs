/*
 * Holds the boot library's fixed English dialog titles and messages for framework errors, database
 * errors and error-report uploads as compile-time constants. The tests match the titles and
 * messages they record against these exact strings.
 */
namespace NakedObjects.Resources {
    /// <summary>
    /// The boot library's own messages, read as Resources.NakedObjects.X.
    /// </summary>
    public static class NakedObjects {
        public const string ConcurrencyTitle = "Concurrency Error";
        public const string DataUpdateTitle = "Data Update Error";
        public const string Error = "Error";
        public const string UploadComplete = "Upload Complete";
        public const string UploadFailed = "Upload Failed";
        public const string ApplicationErrorTitle = "Application Error";
        public const string ExceptionMessage = "An unexpected error occurred in the framework.\n";
        public const string UploadMessage = "\nDo you want to send this error report so the fault can be fixed?";
        public const string UploadTitle = "Send Error Report?";
    }
}
