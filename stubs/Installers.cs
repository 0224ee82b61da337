// Stand-in for the framework's installers of services, fixtures, persistors, authorisers,
// localisation and user profiles: each carries a name and does nothing more, but the user profile
// service, which keeps its profiles in memory.
using System;
using System.Collections.Generic;
using NakedObjects.Core.Configuration;
using NakedObjects.Core.Context;
using NakedObjects.Core.NakedObjectsSystem;

namespace NakedObjects.Reflector.DotNet.Reflect {
    public interface IServicesInstaller : IInstaller {}

    public class ServicesInstaller : IServicesInstaller {
        public ServicesInstaller(string name) { Name = name; }
        public string Name { get; private set; }
    }
}

namespace NakedObjects.Reflector.DotNet.Reflect.Util {
    /// <summary>Wraps what a reflected method threw when it was invoked.</summary>
    public class InvokeException : Exception {
        public InvokeException(Exception cause) : base(cause.Message, cause) {}
    }
}

namespace NakedObjects.Reflector.Security {
    public interface IAuthoriserInstaller : IInstaller {}

    public class AuthoriserInstaller : IAuthoriserInstaller {
        public AuthoriserInstaller(string name) { Name = name; }
        public string Name { get; private set; }
    }
}

namespace NakedObjects.Reflector.I18n.Resourcebundle {
    public class ResourceBasedI18nDecoratorInstaller : IInstaller {
        public ResourceBasedI18nDecoratorInstaller(string resourceFile) { Name = "Localised from " + resourceFile; }
        public string Name { get; private set; }
    }
}

namespace NakedObjects.FixtureBuilders {
    public interface IFixturesInstaller : IInstaller {}

    public class FixturesInstaller : IFixturesInstaller {
        public FixturesInstaller(string name) { Name = name; }
        public string Name { get; private set; }
    }
}

namespace NakedObjects.Persistor.Entity.Configuration {
    public class EntityPersistorInstaller : IObjectPersistorInstaller {
        public EntityPersistorInstaller(string name) { Name = name; }
        public string Name { get; private set; }
    }
}

namespace NakedObjects.Snapshot.Resurrectors {
    /// <summary>Keeps profiles in memory; they are made by the setup code when first asked for.</summary>
    public class InMemoryUserProfilePersistorInstaller : IUserProfilePersistorInstaller, IUserProfileService {
        private readonly List<string> profiles = new List<string>();
        private Action<IUserProfileService> setupCode;

        public string Name {
            get { return "In-memory user profiles"; }
        }

        public bool IsInitialized { get; private set; }

        public IList<string> Profiles {
            get {
                if (!IsInitialized && setupCode != null) {
                    IsInitialized = true;
                    setupCode(this);
                }
                return profiles;
            }
        }

        public void SetSetupCode(Action<IUserProfileService> code) {
            setupCode = code;
        }

        public IUserProfileService CreateUserProfileService() {
            return this;
        }
    }
}
