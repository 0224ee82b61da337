/*
 * Configures the dummy authenticator: it packs a list of logon names into one space-padded string
 * and passes that string to a new DummyAuthenticationManager each time a manager is requested.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using NakedObjects.Architecture.Security;
using NakedObjects.Core.NakedObjectsSystem;
using NakedObjects.Core.Security;

namespace NakedObjects.Boot {
    [Obsolete("Use WindowsAuthenticatorInstaller.")]
    public class DummyAuthenticationInstaller : IAuthenticatorInstaller {
        #region IAuthenticatorInstaller Members

        private readonly string names;

        public DummyAuthenticationInstaller(string name) {
            names = " " + name + " ";
        }

        /// <summary>
        /// The names are appended after a leading space, each followed by a space, so two names
        /// give " a b " and an empty sequence gives " ".
        /// </summary>
        public DummyAuthenticationInstaller(IEnumerable<string> names) {
            this.names = " ";
            foreach (string s in names) {
                this.names = this.names + s + " ";
            }
        }

        public IAuthenticationManager CreateAuthenticationManager() {
            return new DummyAuthenticationManager(names);
        }

        public string Name {
            get { return "Dummy Authenticator"; }
        }

        #endregion
    }
}
