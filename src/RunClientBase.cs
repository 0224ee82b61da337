/*
 * Base for client start-up. It seals the server-side installers to null and wires the client
 * connection, authenticator, culture, localization and user-profile persistor into the system.
 * Start runs the base start-up, arranges user-profile setup, then launches the client.
 */
using System;
using System.Globalization;
using System.Threading;
using NakedObjects.Core.Context;
using NakedObjects.Core.NakedObjectsSystem;
using NakedObjects.Core.Security;
using NakedObjects.FixtureBuilders;
using NakedObjects.Reflector.DotNet.Reflect;
using NakedObjects.Reflector.I18n.Resourcebundle;
using NakedObjects.Reflector.Security;
using NakedObjects.Snapshot.Resurrectors;

namespace NakedObjects.Boot {
    public abstract class RunClientBase : Run {
        [Obsolete]
        protected sealed override IServicesInstaller Services {
            get { return null; }
        }

        protected sealed override IServicesInstaller MenuServices {
            get { return null; }
        }

        protected sealed override IServicesInstaller ContributedActions {
            get { return null; }
        }

        protected sealed override IServicesInstaller SystemServices {
            get { return null; }
        }

        protected sealed override IFixturesInstaller Fixtures {
            get { return null; }
        }

        protected sealed override IAuthoriserInstaller Authoriser {
            get { return null; }
        }

        protected sealed override IObjectPersistorInstaller Persistor {
            get { return null; }
        }

        protected sealed override void SetupSystem() {
            // Assigned before the base setup runs, so uploads created during the rest of setup use
            // this address. A null value falls back to the default.
            ExceptionUpload.ErrorUploadServer = ErrorUploadServer;
            base.SetupSystem();

            if (Culture != null) {
                Thread.CurrentThread.CurrentCulture = new CultureInfo(Culture);
            }
            // This line runs even when Culture is null, so the UI culture always follows the
            // current culture.
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;

            IClientConnectionInstaller installer = ClientConnection;
            // The client connection wraps the configured authenticator and is registered as both
            // the connection and the authenticator, so authentication passes through it.
            // ClientConnection must not be null here.
            installer.DecoratedInstaller = Authenticator;
            System.ClientConnection = installer;
            System.AuthenticatorInstaller = installer;
            ResourceBasedI18nDecoratorInstaller loc = I18N;
            if (loc != null) {
                System.AddReflectorEnhancement(loc);
            }
            System.UserProfilePersistorInstaller = UserProfilePersistor;
        }

        protected sealed override void Start() {
            try {
                base.Start();
                IUserProfileService userProfileService = System.UserProfileService;
                // The setup code is registered only when the profile service is not yet
                // initialized.
                if (!userProfileService.IsInitialized) {
                    userProfileService.SetSetupCode(SetUpUserProfiles);
                }

                Client.StartClient(System, userProfileService, ShowSplash, ShowPrototypeActions, ExplorationUsers, ImagesAssemblyName);
            }
            catch (Exception e) {
                // Any start-up failure is logged with the upload flag set, and it is not rethrown.
                ExceptionLogger.LogException(e, true);
            }
        }
    }
}
