/*
 * Boots a NakedObjectsSystem in three steps: Boot loads the assemblies that the subclass's own
 * assembly references, builds a fresh system, then starts it. A subclass supplies the parts
 * through overridable properties; four are abstract and the rest default to null, false or an
 * empty hook. Localize and ModelResourceFile together decide whether I18N yields a resource-based
 * localisation installer. SetupSystem and Start are virtual and run in that order, so a subclass
 * can change how the system is built while keeping the load, build, start sequence.
 */
using System;
using System.Reflection;
using NakedObjects.Core.Configuration;
using NakedObjects.Core.Context;
using NakedObjects.Core.NakedObjectsSystem;
using NakedObjects.FixtureBuilders;
using NakedObjects.Reflector.DotNet.Reflect;
using NakedObjects.Reflector.I18n.Resourcebundle;
using NakedObjects.Reflector.Security;

namespace NakedObjects.Boot {
    /// <summary>
    /// Sets up and starts a NakedObjectsSystem from the parts a subclass supplies; an application
    /// starts it with Boot.
    /// </summary>
    public abstract class Run {
        /// <summary>
        /// Null until SetupSystem runs, so calling Start first fails with a null reference.
        /// </summary>
        private NakedObjectsSystem system;

        protected NakedObjectsSystem System {
            get { return system; }
        }

        [Obsolete]
        protected virtual IServicesInstaller Services {
            get { return null; }
        }

        protected virtual IServicesInstaller MenuServices {
            get { return null; }
        }

        protected virtual IServicesInstaller ContributedActions {
            get { return null; }
        }

        protected virtual IServicesInstaller SystemServices {
            get { return null; }
        }

        protected virtual IFixturesInstaller Fixtures {
            get { return null; }
        }

        protected virtual IAuthoriserInstaller Authoriser {
            get { return null; }
        }

        protected abstract IObjectPersistorInstaller Persistor { get; }

        protected abstract INakedObjectsClient Client { get; }

        protected abstract IClientConnectionInstaller ClientConnection { get; }

        protected abstract IAuthenticatorInstaller Authenticator { get; }

        protected virtual IUserProfilePersistorInstaller UserProfilePersistor {
            get { return null; }
        }

        protected virtual bool ShowSplash {
            get { return false; }
        }

        [Obsolete("No longer used")]
        protected virtual string LocalizedResourceNamespace {
            get { return null; }
        }

        protected virtual bool Localize {
            get { return false; }
        }

        protected virtual string ModelResourceFile {
            get { return null; }
        }

        protected virtual string Culture {
            get { return null; }
        }

        /// <summary>
        /// Null leaves uploads going to the default error server.
        /// </summary>
        protected virtual string ErrorUploadServer {
            get { return null; }
        }

        protected virtual bool ShowPrototypeActions {
            get { return false; }
        }

        protected virtual string[] ExplorationUsers {
            get { return null; }
        }

        protected virtual string ImagesAssemblyName {
            get { return null; }
        }

        /// <summary>
        /// Built anew on each read. With Localize false it is null whatever ModelResourceFile
        /// holds; with Localize true it wraps ModelResourceFile, which may itself be null.
        /// </summary>
        protected ResourceBasedI18nDecoratorInstaller I18N {
            get { return Localize ? new ResourceBasedI18nDecoratorInstaller(ModelResourceFile) : null; }
        }

        protected virtual void SetUpUserProfiles(IUserProfileService userProfileService) {}

        /// <summary>
        /// Domain assemblies must be loaded before the system is built and started, and Start needs
        /// the system that SetupSystem made.
        /// </summary>
        public void Boot() {
            EnsureDomainAssembliesAreLoaded();
            SetupSystem();
            Start();
        }

        /// <summary>
        /// Each call replaces any earlier system with a new, unstarted one.
        /// </summary>
        protected virtual void SetupSystem() {
            system = new NakedObjectsSystem();
        }

        protected virtual void Start() {
            system.Start();
        }

        /// <summary>
        /// Loads each assembly that the application's Run subclass references, so that the domain
        /// types are there to be reflected.
        /// </summary>
        protected virtual void EnsureDomainAssembliesAreLoaded() {
            // GetType() gives the runtime subclass, so these are the references of the
            // application's assembly, not of this library. Only direct references are loaded, not
            // their own references. An assembly that cannot be found throws here, and Boot stops
            // before any system is built.
            foreach (AssemblyName name in GetType().Assembly.GetReferencedAssemblies()) {
                Assembly.Load(name);
            }
        }
    }
}
