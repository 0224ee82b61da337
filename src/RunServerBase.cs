/*
 * Base for server start-up. It seals every client-side member to null or false and fixes the
 * upload server to the inherited value. After the base setup, it registers the authoriser,
 * persistor, service and fixture installers with the system.
 */
using System;
using NakedObjects.Core.Configuration;
using NakedObjects.Core.Context;
using NakedObjects.Core.NakedObjectsSystem;
using NakedObjects.Core.Security;
using NakedObjects.FixtureBuilders;
using NakedObjects.Persistor.Entity.Configuration;
using NakedObjects.Reflector.DotNet.Reflect;
using NakedObjects.Reflector.Security;
using NakedObjects.Snapshot.Resurrectors;

namespace NakedObjects.Boot {
    public abstract class RunServerBase : Run {
        protected sealed override INakedObjectsClient Client {
            get { return null; }
        }

        protected sealed override IClientConnectionInstaller ClientConnection {
            get { return null; }
        }

        protected sealed override IAuthenticatorInstaller Authenticator {
            get { return null; }
        }

        protected sealed override IUserProfilePersistorInstaller UserProfilePersistor {
            get { return null; }
        }

        protected sealed override bool ShowSplash {
            get { return false; }
        }

        [Obsolete("No longer used")]
        protected sealed override string LocalizedResourceNamespace {
            get { return null; }
        }

        protected sealed override bool Localize {
            get { return false; }
        }

        protected sealed override string ModelResourceFile {
            get { return null; }
        }

        protected sealed override string Culture {
            get { return null; }
        }

        /// <summary>
        /// Sealed to the inherited value, so server subclasses cannot change the upload address.
        /// </summary>
        protected sealed override string ErrorUploadServer {
            get { return base.ErrorUploadServer; }
        }

        protected sealed override bool ShowPrototypeActions {
            get { return false; }
        }

        protected sealed override string[] ExplorationUsers {
            get { return null; }
        }

        protected sealed override string ImagesAssemblyName {
            get { return null; }
        }

        /// <summary>
        /// No user profiles are set up on the server.
        /// </summary>
        protected sealed override void SetUpUserProfiles(IUserProfileService userProfileService) {}

        protected sealed override void SetupSystem() {
            base.SetupSystem();
            // The authoriser is applied as a reflector enhancement, not as a separate installer.
            System.AddReflectorEnhancement(Authoriser);
            System.ObjectPersistorInstaller = Persistor;
            // MenuServices takes precedence; the obsolete Services installer is used only when
            // MenuServices is null.
            System.MenuServicesInstaller = MenuServices ?? Services;
            System.ContributedActionsInstaller = ContributedActions;
            System.SystemServicesInstaller = SystemServices;
            System.FixtureInstaller = Fixtures;
        }

        /// <summary>
        /// Adds nothing to the base start-up; it is sealed so subclasses cannot replace it.
        /// </summary>
        protected sealed override void Start() {
            base.Start();
        }

        /// <summary>
        /// Left as an overridable no-op, unlike the sealed members above, so server subclasses can
        /// still load domain assemblies here.
        /// </summary>
        protected override void EnsureDomainAssembliesAreLoaded() {}
    }
}
