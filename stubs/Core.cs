// Stand-in for the framework's core security, context, configuration and utility types: only the
// members that the boot library and the other stand-ins call.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Security.Principal;
using System.Text;
using NakedObjects.Architecture;
using NakedObjects.Architecture.Security;

namespace NakedObjects.Core.Security {
    public class PasswordAuthenticationRequest : IAuthenticationRequest {
        public PasswordAuthenticationRequest(string name, string password) {
            Name = name;
            Password = password;
        }

        public string Name { get; private set; }
        public string Password { get; private set; }
    }

    public class WindowsSession : ISession {
        private readonly IPrincipal principal;

        public WindowsSession(IPrincipal principal) {
            this.principal = principal;
        }

        public string UserName {
            get { return principal.Identity.Name; }
        }
    }

    public class ExplorationSession : WindowsSession {
        public ExplorationSession(IPrincipal principal) : base(principal) {}
    }
}

namespace NakedObjects.Core.Context {
    public interface IUserProfileService {
        bool IsInitialized { get; }
        IList<string> Profiles { get; }
        void SetSetupCode(Action<IUserProfileService> setupCode);
    }
}

namespace NakedObjects.Core.Configuration {
    public interface IUserProfilePersistorInstaller : NakedObjectsSystem.IInstaller {
        Context.IUserProfileService CreateUserProfileService();
    }
}

namespace NakedObjects.Core.Util {
    public static class Assert {
        public static void AssertTrue(string message, bool condition) {
            if (!condition) {
                throw new NakedObjectSystemException("Assertion failed: " + message);
            }
        }

        public static void AssertNotNull(object value) {
            AssertTrue("value must not be null", value != null);
        }
    }

    public class DebugString {
        private readonly StringBuilder text = new StringBuilder();

        public void AppendLine(string line) {
            text.AppendLine(line);
        }

        public override string ToString() {
            return text.ToString();
        }
    }

    public static class AboutNakedObjects {
        public static string FrameworkName {
            get { return "NakedObjects framework stand-in"; }
        }

        public static string FrameworkVersion {
            get { return typeof (AboutNakedObjects).Assembly.GetName().Version.ToString(); }
        }
    }

    public class UploadException : Exception {
        public UploadException(string message, Exception cause) : base(message, cause) {}
    }

    public static class HttpConnection {
        /// <summary>Posts the fields as a form to the url and returns the server's answer.</summary>
        public static string PostRequest(NameValueCollection data, string url) {
            try {
                using (var client = new WebClient()) {
                    return Encoding.UTF8.GetString(client.UploadValues(url, "POST", data));
                }
            }
            catch (WebException e) {
                throw new UploadException("Upload to " + url + " failed: " + e.Message, e);
            }
        }
    }
}
