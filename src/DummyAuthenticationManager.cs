/*
 * Authenticates users against a fixed list of names and one fixed password, and caches each
 * accepted user's WindowsSession by name. Authenticate returns a cached session if there is one;
 * otherwise CreateNewSession checks the name and password. CloseSession drops the cached entry, so
 * the next Authenticate for that name checks again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using NakedObjects.Architecture.Security;
using NakedObjects.Core.Context;
using NakedObjects.Core.NakedObjectsSystem;
using NakedObjects.Core.Security;
using NakedObjects.Core.Util;

namespace NakedObjects.Boot {
    internal class DummyAuthenticationManager : IAuthenticationManager {
        private readonly string names;
        /// <summary>
        /// Keyed by request name. A name that already has a session gets that same session back
        /// from Authenticate until CloseSession removes it.
        /// </summary>
        private readonly Dictionary<string, ISession> sessions = new Dictionary<string, ISession>();

        public DummyAuthenticationManager(string names) {
            this.names = names;
        }

        #region IAuthenticationManager Members

        public bool ShowLogonDialog {
            get { return true; }
        }

        public string[] LogonNames {
            get { return names.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries); }
        }

        public ISession Authenticate(IAuthenticationRequest request) {
            if (sessions.ContainsKey(request.Name)) {
                return sessions[request.Name];
            }
            return CreateNewSession(request);
        }

        public void CloseSession(ISession session) {
            RemoveSessionFromMap(session);
        }

        public void Init() {}
        #endregion
        private ISession CreateNewSession(IAuthenticationRequest request) {
            // The space padding matches whole names only: in " admin user ", " user " is found but
            // " use " is not. The request must be a PasswordAuthenticationRequest, or the cast
            // throws. A failed check returns null and caches nothing.
            if (names.Contains(" " + request.Name + " ") && "pass".Equals(((PasswordAuthenticationRequest)request).Password)) {
                IIdentity id = new GenericIdentity(request.Name);
                IPrincipal p = new GenericPrincipal(id, new string[] {});
                ISession session = new WindowsSession(p);
                sessions.Add(request.Name, session);
                return session;
            }
            return null;
        }

        private void RemoveSessionFromMap(ISession session) {
            foreach (ISession s in sessions.Values) {
                if (s.Equals(session)) {
                    // The entry is removed by the session's UserName, which must equal the key it
                    // was added under. The break ends the loop before the changed dictionary is
                    // enumerated again, which would throw.
                    sessions.Remove(s.UserName);
                    break;
                }
            }
        }
    }
}
