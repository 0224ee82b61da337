/*
 * Checks what the client and server boot bases do when Boot runs. Each test subclasses a base,
 * fixes every setting through overridden properties, calls Boot, then inspects the
 * NakedObjectsSystem either handed to a fake client or exposed through System. The client tests
 * cover the thread culture, the error upload server, wrapping the authenticator in a direct
 * connection, localisation, the arguments passed to the client, profile setup code and the
 * handling of an exception thrown by the client. The server test covers the persistor, fixtures,
 * authoriser and which installer fills the menu services slot.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Threading;
using NakedObjects.Core.Configuration;
using NakedObjects.Core.Context;
using NakedObjects.Core.NakedObjectsSystem;
using NakedObjects.FixtureBuilders;
using NakedObjects.Persistor.Entity.Configuration;
using NakedObjects.Reflector.DotNet.Reflect;
using NakedObjects.Reflector.I18n.Resourcebundle;
using NakedObjects.Reflector.Security;
using Xunit;

namespace NakedObjects.Boot.Tests {
    public class RunClientTests {
        /// <summary>
        /// Serves as both the profile installer and the service it creates, so a test can set
        /// IsInitialized and see which setup code Boot hands over.
        /// </summary>
        private class ProfileStore : IUserProfilePersistorInstaller, IUserProfileService {
            public Action<IUserProfileService> SetupCode;
            public bool IsInitialized { get; set; }
            public IList<string> Profiles { get { return null; } }
            public string Name { get { return "profiles"; } }
            public void SetSetupCode(Action<IUserProfileService> setupCode) { SetupCode = setupCode; }
            public IUserProfileService CreateUserProfileService() { return this; }
        }

        private class Client : INakedObjectsClient {
            public object[] Started;
            public Exception ToThrow;

            /// <summary>
            /// The arguments are stored before any throw, so even a failing start leaves them
            /// recorded.
            /// </summary>
            public void StartClient(NakedObjectsSystem system, IUserProfileService userProfileService, bool showSplash, bool showPrototypeActions, string[] explorationUsers, string imagesAssemblyName) {
                Started = new object[] {system, userProfileService, showSplash, showPrototypeActions, explorationUsers, imagesAssemblyName};
                if (ToThrow != null) {
                    throw ToThrow;
                }
            }
        }

        private class ClientRun : RunClientBase {
            public readonly Client TheClient = new Client();
            public readonly ProfileStore TheProfiles = new ProfileStore();
            public readonly IAuthenticatorInstaller TheAuthenticator = new ExplorationAuthenticationInstaller("ann");
            protected override INakedObjectsClient Client { get { return TheClient; } }
            protected override IClientConnectionInstaller ClientConnection { get { return new DirectConnectionInstaller(); } }
            protected override IAuthenticatorInstaller Authenticator { get { return TheAuthenticator; } }
            protected override IUserProfilePersistorInstaller UserProfilePersistor { get { return TheProfiles; } }
            protected override string Culture { get { return "fr-FR"; } }
            /// <summary>
            /// Any server other than the default makes IsUploadToDefaultServer return false, as the
            /// first test checks.
            /// </summary>
            protected override string ErrorUploadServer { get { return "http://localhost:1/"; } }
            protected override bool Localize { get { return true; } }
            protected override bool ShowSplash { get { return true; } }
            protected override string[] ExplorationUsers { get { return new[] {"ann"}; } }
            protected override string ImagesAssemblyName { get { return "Images"; } }
        }

        [Fact]
        public void BootSetsUpTheSystemAndStartsTheClient() {
            // Boot changes the thread cultures and the static upload server; both are saved here
            // and restored in finally so later tests start clean even if an assertion fails.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            var run = new ClientRun();
            try {
                run.Boot();
                Assert.Equal("fr-FR", Thread.CurrentThread.CurrentCulture.Name);
                Assert.Equal("fr-FR", Thread.CurrentThread.CurrentUICulture.Name);
                Assert.False(ExceptionUpload.IsUploadToDefaultServer());
            }
            finally {
                Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = culture;
                ExceptionUpload.ErrorUploadServer = null;
            }
            var system = (NakedObjectsSystem) run.TheClient.Started[0];
            // The authenticator slot holds the direct connection installer, which also acts as the
            // client connection and carries the configured authenticator as its decorated
            // installer.
            var connection = Assert.IsType<DirectConnectionInstaller>(system.AuthenticatorInstaller);
            Assert.Same(connection, system.ClientConnection);
            Assert.Same(run.TheAuthenticator, connection.DecoratedInstaller);
            // Localize being true yields exactly one reflector enhancement, the resource-based
            // i18n decorator.
            Assert.IsType<ResourceBasedI18nDecoratorInstaller>(Assert.Single(system.ReflectorEnhancements));
            // The fourth argument, showing prototype actions, is expected false; ClientRun
            // overrides nothing for it.
            Assert.Equal(new object[] {system, run.TheProfiles, true, false, new[] {"ann"}, "Images"}, run.TheClient.Started);
            // Only the delegate's method name is checked, not what the setup does.
            Assert.Equal("SetUpUserProfiles", run.TheProfiles.SetupCode.Method.Name);
        }

        [Fact]
        public void SetupCodeIsHandedOnOnlyWhenProfilesAreNotInitialised() {
            var run = new ClientRun();
            // Already-initialised profiles get no setup code, so SetupCode stays null.
            run.TheProfiles.IsInitialized = true;
            run.Boot();
            Assert.Null(run.TheProfiles.SetupCode);
        }

        [Fact]
        public void AnExceptionFromTheClientIsLoggedNotThrown() {
            // The recorder is installed first so the failure can be seen: Boot catches the
            // exception from StartClient and reports it once, titled "Error" with type
            // NakedObjects, instead of letting it escape.
            RecordingMessageFactory factory = RecordingMessageFactory.Install();
            var run = new ClientRun();
            run.TheClient.ToThrow = new InvalidOperationException("no display");
            run.Boot();
            Assert.Equal("Error|no display|NakedObjects", Assert.Single(factory.Calls));
        }
    }

    public class RunServerTests {
        private class ServerRun : RunServerBase {
            public readonly IObjectPersistorInstaller ThePersistor = new EntityPersistorInstaller("persistor");
            public readonly IFixturesInstaller TheFixtures = new FixturesInstaller("fixtures");
            public readonly IAuthoriserInstaller TheAuthoriser = new AuthoriserInstaller("authoriser");
            public readonly IServicesInstaller TheServices = new ServicesInstaller("services");
            /// <summary>
            /// Left null unless a test sets it, to show which installer fills the menu services
            /// slot.
            /// </summary>
            public IServicesInstaller TheMenuServices;
            public NakedObjectsSystem TheSystem { get { return System; } }
            protected override IObjectPersistorInstaller Persistor { get { return ThePersistor; } }
            protected override IFixturesInstaller Fixtures { get { return TheFixtures; } }
            protected override IAuthoriserInstaller Authoriser { get { return TheAuthoriser; } }
            [Obsolete] protected override IServicesInstaller Services { get { return TheServices; } }
            protected override IServicesInstaller MenuServices { get { return TheMenuServices; } }
        }

        [Fact]
        public void BootHandsTheSystemItsServerParts() {
            var run = new ServerRun();
            run.Boot();
            Assert.Same(run.ThePersistor, run.TheSystem.ObjectPersistorInstaller);
            Assert.Same(run.TheFixtures, run.TheSystem.FixtureInstaller);
            // The authoriser is the only reflector enhancement here.
            Assert.Same(run.TheAuthoriser, Assert.Single(run.TheSystem.ReflectorEnhancements));
            // With no menu services set, the obsolete Services installer fills the menu services
            // slot.
            Assert.Same(run.TheServices, run.TheSystem.MenuServicesInstaller);

            // Once menu services are given, they take that slot instead.
            run = new ServerRun {TheMenuServices = new ServicesInstaller("menu")};
            run.Boot();
            Assert.Same(run.TheMenuServices, run.TheSystem.MenuServicesInstaller);
        }
    }
}
