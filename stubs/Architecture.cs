// Stand-in for the framework's architecture types: only the members that the boot library calls.
using System;

namespace NakedObjects.Architecture {
    public class NakedObjectApplicationException : Exception {
        public NakedObjectApplicationException(string message) : base(message) {}
    }

    public class NakedObjectSystemException : Exception {
        public NakedObjectSystemException(string message) : base(message) {}
    }
}

namespace NakedObjects.Architecture.Persist {
    public class ConcurrencyException : Exception {
        public ConcurrencyException(string message) : base(message) {}
    }

    public class DataUpdateException : Exception {
        public DataUpdateException(string message) : base(message) {}
    }
}

namespace NakedObjects.Architecture.Security {
    public interface ISession {
        string UserName { get; }
    }

    public interface IAuthenticationRequest {
        string Name { get; }
    }

    public interface IAuthenticationManager {
        bool ShowLogonDialog { get; }
        string[] LogonNames { get; }
        ISession Authenticate(IAuthenticationRequest request);
        void CloseSession(ISession session);
        void Init();
    }
}

namespace NakedObjects.Architecture.Util {
    public static class ExceptionUtils {
        public static string GetCLRInfo() {
            return (Type.GetType("Mono.Runtime") == null ? ".NET CLR " : "Mono CLR ") + Environment.Version;
        }

        public static string GetOSInfo() {
            return Environment.OSVersion + (Environment.Is64BitOperatingSystem ? " (64-bit)" : " (32-bit)");
        }

        public static string GetProcessorInfo() {
            return Environment.ProcessorCount + " x " + (Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? (Environment.Is64BitProcess ? "64-bit" : "32-bit"));
        }

        /// <summary>The type, message and trace of the exception and of each inner exception.</summary>
        public static string GetFullStackTrace(Exception exception) {
            return exception.ToString();
        }
    }
}
