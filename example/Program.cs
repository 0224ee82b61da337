/*
 * Runs an example application on the console: log4net gets its basic configuration, a monitor is
 * created, a server and then a client are booted, and the monitor's page for one section goes to
 * standard output. ExampleServer supplies the entity persistor, menu services, fixtures and role
 * authoriser. ExampleClient supplies the desktop client, a direct connection, an authenticator
 * given two names, in-memory user profiles, the en-GB culture and two profile names. Every part
 * property builds a new installer each time it is read.
 */
using System;
using System.IO;
using log4net.Config;
using NakedObjects.Boot;
using NakedObjects.Core.Configuration;
using NakedObjects.Core.Context;
using NakedObjects.Core.NakedObjectsSystem;
using NakedObjects.FixtureBuilders;
using NakedObjects.Persistor.Entity.Configuration;
using NakedObjects.Reflector.DotNet.Reflect;
using NakedObjects.Reflector.Security;
using NakedObjects.Snapshot.Resurrectors;

namespace Example {
    /// <summary>
    /// Starts a server and a client as an application does, then writes the monitor page for the
    /// section named by the first argument (the overview when none).
    /// </summary>
    public static class Program {
        public static void Main(string[] args) {
            // Called with no arguments, this sends log4net output to the console.
            BasicConfigurator.Configure();
            var monitor = new NakedObjects.Boot.Monitor();
            new ExampleServer().Boot();
            new ExampleClient().Boot();
            // Disposing the writer at the end of the block flushes the page; without the block,
            // buffered text could be lost.
            using (var writer = new StreamWriter(Console.OpenStandardOutput())) {
                // When no argument is given, an empty string is passed rather than null.
                monitor.WritePage(args.Length > 0 ? args[0] : "", writer);
            }
        }
    }

    public class ExampleServer : RunServerBase {
        protected override IObjectPersistorInstaller Persistor {
            get { return new EntityPersistorInstaller("Entity persistor"); }
        }

        protected override IServicesInstaller MenuServices {
            get { return new ServicesInstaller("Customer and order services"); }
        }

        protected override IFixturesInstaller Fixtures {
            get { return new FixturesInstaller("Customer fixtures"); }
        }

        protected override IAuthoriserInstaller Authoriser {
            get { return new AuthoriserInstaller("Role authoriser"); }
        }
    }

    public class ExampleClient : RunClientBase {
        protected override INakedObjectsClient Client {
            get { return new DesktopClient(); }
        }

        protected override IClientConnectionInstaller ClientConnection {
            get { return new DirectConnectionInstaller(); }
        }

#pragma warning disable 618 // the library's own name-and-password authenticator is marked obsolete
        protected override IAuthenticatorInstaller Authenticator {
            get { return new DummyAuthenticationInstaller(new[] {"ann", "bob"}); }
        }
#pragma warning restore 618

        protected override IUserProfilePersistorInstaller UserProfilePersistor {
            get { return new InMemoryUserProfilePersistorInstaller(); }
        }

        protected override string Culture {
            get { return "en-GB"; }
        }

        /// <summary>
        /// The names take their place in the list in the order of the two Add calls.
        /// </summary>
        protected override void SetUpUserProfiles(IUserProfileService userProfileService) {
            userProfileService.Profiles.Add("Sales");
            userProfileService.Profiles.Add("Accounts");
        }
    }
}
