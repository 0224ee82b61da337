/*
 * Provides an authenticator for exploration mode that logs everyone in as the first configured
 * name, with no logon dialog. The installer packs the names into one space-padded string. The
 * manager splits that string back into LogonNames and builds a fresh ExplorationSession on every
 * Authenticate call, keeping no sessions.
 */
using System.Collections.Generic;
using System.Security.Principal;
using NakedObjects.Architecture.Security;
using NakedObjects.Core.NakedObjectsSystem;
using NakedObjects.Core.Security;
using NakedObjects.Core.Util;
using NakedObjects.Persistor.Entity.Configuration;

namespace NakedObjects.Boot {
    public class ExplorationAuthenticationInstaller : IAuthenticatorInstaller {
        private readonly string names;

        public ExplorationAuthenticationInstaller(string name) {
            names = " " + name + " ";
        }

        /// <summary>
        /// Uses the same packing as the single-name constructor, so a name that contains spaces is
        /// later split into separate names.
        /// </summary>
        public ExplorationAuthenticationInstaller(IEnumerable<string> names) {
            this.names = " ";
            foreach (string s in names) {
                this.names = this.names + s + " ";
            }
        }

        #region IAuthenticatorInstaller Members

        public IAuthenticationManager CreateAuthenticationManager() {
            return new ExplorationAuthenticationManager(names);
        }

        public string Name {
            get { return "Exploration Authenticator"; }
        }

        #endregion
    }

    internal class ExplorationAuthenticationManager : IAuthenticationManager {
        private readonly string names;

        public ExplorationAuthenticationManager(string names) {
            this.names = names;
        }

        #region IAuthenticationManager Members

        public bool ShowLogonDialog {
            get { return false; }
        }

        public string[] LogonNames {
            get { return names.Split(new[] {' '}, System.StringSplitOptions.RemoveEmptyEntries); }
        }

        /// <summary>
        /// The request is ignored; its name and any password are not checked.
        /// </summary>
        public ISession Authenticate(IAuthenticationRequest request) {
            return CreateNewSession(request);
        }

        /// <summary>
        /// Nothing is cached, so there is nothing to remove.
        /// </summary>
        public void CloseSession(ISession session) {}

        public void Init() {}

        #endregion

        private ISession CreateNewSession(IAuthenticationRequest request) {
            // With no names the packed string is " ", so LogonNames is empty and this assertion
            // fails.
            Assert.AssertTrue("Must be at least one exploration user configured", LogonNames.Length > 0);

            string name = LogonNames[0];
            IIdentity id = new GenericIdentity(name);
            IPrincipal p = new GenericPrincipal(id, new string[] {});
            ISession session = new ExplorationSession(p);
            return session;
        }
    }
}
