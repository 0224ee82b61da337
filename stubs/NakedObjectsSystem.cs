// Stand-in for the framework's system, monitor, client and installer contracts: only the members
// that the boot library and its callers use. It starts no reflector, persistor or real client.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NakedObjects.Architecture.Security;
using NakedObjects.Core.Configuration;
using NakedObjects.Core.Context;
using NakedObjects.Core.Security;
using NakedObjects.Core.Util;
using NakedObjects.FixtureBuilders;
using NakedObjects.Reflector.DotNet.Reflect;

namespace NakedObjects.Core.NakedObjectsSystem {
    public interface IInstaller {
        string Name { get; }
    }

    public interface IAuthenticatorInstaller : IInstaller {
        IAuthenticationManager CreateAuthenticationManager();
    }

    public interface IClientConnectionInstaller : IAuthenticatorInstaller {
        IAuthenticatorInstaller DecoratedInstaller { get; set; }
    }

    public interface IObjectPersistorInstaller : IInstaller {}

    public interface INakedObjectsClient {
        void StartClient(NakedObjectsSystem system, IUserProfileService userProfileService, bool showSplash, bool showPrototypeActions, string[] explorationUsers, string imagesAssemblyName);
    }

    public class MonitorEvent {
        private readonly string message;

        public MonitorEvent(string message) {
            this.message = message;
        }

        public override string ToString() {
            return message;
        }
    }

    public interface IMonitorListener {
        NakedObjectsSystem Target { set; }
        void PostEvent(MonitorEvent monitorEvent);
        void WritePage(string section, StreamWriter writer);
    }

    public static class Monitor {
        private static readonly List<IMonitorListener> listeners = new List<IMonitorListener>();

        public static IEnumerable<IMonitorListener> Listeners {
            get { return listeners; }
        }

        public static void AddListener(IMonitorListener listener) {
            listeners.Add(listener);
        }

        public static void PostEvent(MonitorEvent monitorEvent) {
            listeners.ForEach(listener => listener.PostEvent(monitorEvent));
        }
    }

    public class NakedObjectsSystem {
        private readonly List<IInstaller> reflectorEnhancements = new List<IInstaller>();

        public IClientConnectionInstaller ClientConnection { get; set; }
        public IAuthenticatorInstaller AuthenticatorInstaller { get; set; }
        public IUserProfilePersistorInstaller UserProfilePersistorInstaller { get; set; }
        public IObjectPersistorInstaller ObjectPersistorInstaller { get; set; }
        public IServicesInstaller MenuServicesInstaller { get; set; }
        public IServicesInstaller ContributedActionsInstaller { get; set; }
        public IServicesInstaller SystemServicesInstaller { get; set; }
        public IFixturesInstaller FixtureInstaller { get; set; }
        public IAuthenticationManager AuthenticationManager { get; private set; }
        public IUserProfileService UserProfileService { get; private set; }

        public IEnumerable<IInstaller> ReflectorEnhancements {
            get { return reflectorEnhancements; }
        }

        public void AddReflectorEnhancement(IInstaller enhancement) {
            reflectorEnhancements.Add(enhancement);
        }

        public void Start() {
            if (AuthenticatorInstaller != null) {
                AuthenticationManager = AuthenticatorInstaller.CreateAuthenticationManager();
                AuthenticationManager.Init();
            }
            if (UserProfilePersistorInstaller != null) {
                UserProfileService = UserProfilePersistorInstaller.CreateUserProfileService();
            }
            foreach (IMonitorListener listener in Monitor.Listeners) {
                listener.Target = this;
            }
            foreach (string part in Parts()) {
                Monitor.PostEvent(new MonitorEvent("Started " + part));
            }
        }

        public static string[] DebugOptions() {
            return new[] {"Overview", "Authentication", "Events"};
        }

        public void Debug(string section, DebugString debug) {
            if (section == "Overview") {
                Parts().ToList().ForEach(debug.AppendLine);
            }
            else if (section == "Authentication" && AuthenticationManager != null) {
                debug.AppendLine("Logon names: " + string.Join(" ", AuthenticationManager.LogonNames));
            }
        }

        private IEnumerable<string> Parts() {
            var parts = new[] {
                ("Client connection", (IInstaller) ClientConnection), ("Authenticator", AuthenticatorInstaller),
                ("User profile persistor", UserProfilePersistorInstaller), ("Object persistor", ObjectPersistorInstaller),
                ("Menu services", MenuServicesInstaller), ("Contributed actions", ContributedActionsInstaller),
                ("System services", SystemServicesInstaller), ("Fixtures", FixtureInstaller)
            };
            return parts.Concat(reflectorEnhancements.Select(e => ("Reflector enhancement", e)))
                        .Where(part => part.Item2 != null).Select(part => part.Item1 + ": " + part.Item2.Name);
        }
    }

    /// <summary>A client in the same process: the authenticator it decorates signs users on.</summary>
    public class DirectConnectionInstaller : IClientConnectionInstaller {
        public IAuthenticatorInstaller DecoratedInstaller { get; set; }

        public string Name {
            get { return "Direct connection"; }
        }

        public IAuthenticationManager CreateAuthenticationManager() {
            return DecoratedInstaller.CreateAuthenticationManager();
        }
    }

    /// <summary>Stands in for the desktop client on the console: it signs a user on and reads the profiles.</summary>
    public class DesktopClient : INakedObjectsClient {
        public void StartClient(NakedObjectsSystem system, IUserProfileService userProfileService, bool showSplash, bool showPrototypeActions, string[] explorationUsers, string imagesAssemblyName) {
            Console.WriteLine("Client started: splash {0}, prototype actions {1}, exploration users [{2}], images {3}",
                              showSplash, showPrototypeActions, string.Join(" ", explorationUsers ?? new string[0]), imagesAssemblyName);
            IAuthenticationManager manager = system.AuthenticationManager;
            string name = Environment.UserName;
            string password = null;
            if (manager.ShowLogonDialog) {
                Console.Write("Name: ");
                name = Console.ReadLine();
                Console.Write("Password: ");
                password = Console.ReadLine();
            }
            ISession session = manager.Authenticate(new PasswordAuthenticationRequest(name, password));
            Console.WriteLine(session == null ? "Logon refused for " + name : "Signed on as " + session.UserName);
            Console.WriteLine("Profiles: " + string.Join(", ", userProfileService.Profiles));
        }
    }
}
