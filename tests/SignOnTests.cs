/*
 * Checks two sign-on schemes. Exploration sign-on shows no logon dialog and signs any name on as
 * the first configured name, failing with NakedObjectSystemException when no names are configured.
 * The obsolete dummy sign-on shows a dialog, accepts only whole listed names with the password
 * "pass", and returns the same session for a name until that session is closed.
 */
using NakedObjects.Architecture;
using NakedObjects.Architecture.Security;
using NakedObjects.Core.Security;
using Xunit;

// Message factory, upload server, monitor listeners and culture are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NakedObjects.Boot.Tests {
    public class ExplorationSignOnTests {
        [Fact]
        public void AnyNameIsSignedOnAsTheFirstConfiguredName() {
            IAuthenticationManager manager = new ExplorationAuthenticationInstaller("ann bob").CreateAuthenticationManager();
            Assert.False(manager.ShowLogonDialog);
            // "zed" is not configured, yet the session carries "ann".
            Assert.Equal("ann", manager.Authenticate(new PasswordAuthenticationRequest("zed", null)).UserName);
        }

        [Fact]
        public void NamesAreKeptApartBySpaces() {
            // The string form is split on spaces and gives the same list as the array form.
            Assert.Equal(new[] {"ann", "bob"}, new ExplorationAuthenticationInstaller("ann bob").CreateAuthenticationManager().LogonNames);
            Assert.Equal(new[] {"ann", "bob"}, new ExplorationAuthenticationInstaller(new[] {"ann", "bob"}).CreateAuthenticationManager().LogonNames);
        }

        [Fact]
        public void NoConfiguredNameFailsTheAssertion() {
            // A string of only spaces and an empty array both leave no names; creating the manager
            // and authenticating both sit inside the lambda, so the exception may come from either
            // step.
            foreach (var installer in new[] {new ExplorationAuthenticationInstaller("   "), new ExplorationAuthenticationInstaller(new string[0])}) {
                Assert.Throws<NakedObjectSystemException>(() => installer.CreateAuthenticationManager().Authenticate(new PasswordAuthenticationRequest("ann", null)));
            }
        }
    }

#pragma warning disable 618 // DummyAuthenticationInstaller is marked obsolete
    public class PasswordSignOnTests {
        /// <summary>
        /// xUnit creates a new class instance per test, so each test gets a fresh manager with no
        /// open sessions.
        /// </summary>
        private readonly IAuthenticationManager manager = new DummyAuthenticationInstaller(new[] {"joanne", "bob"}).CreateAuthenticationManager();

        private ISession SignOn(string name, string password) {
            return manager.Authenticate(new PasswordAuthenticationRequest(name, password));
        }

        [Fact]
        public void AListedNameWithPassGetsTheSameSessionUntilItIsClosed() {
            Assert.True(manager.ShowLogonDialog);
            ISession session = SignOn("joanne", "pass");
            Assert.Equal("joanne", session.UserName);
            Assert.Same(session, SignOn("joanne", "pass"));
            manager.CloseSession(session);
            // Once closed, the session is no longer reused and a new one is issued.
            Assert.NotSame(session, SignOn("joanne", "pass"));
        }

        [Fact]
        public void AWrongPasswordAnUnlistedNameOrPartOfANameIsRefused() {
            Assert.Null(SignOn("joanne", "wrong"));
            Assert.Null(SignOn("zed", "pass"));
            // "ann" occurs inside "joanne" but is still refused, so names must match whole.
            Assert.Null(SignOn("ann", "pass"));
        }

        [Fact]
        public void LogonNamesListTheNames() {
            Assert.Equal(new[] {"joanne", "bob"}, manager.LogonNames);
        }

        [Fact]
        public void ClosingOneSessionLeavesTheOthers() {
            ISession joanne = SignOn("joanne", "pass");
            ISession bob = SignOn("bob", "pass");
            manager.CloseSession(joanne);
            // Closing joanne's session leaves bob's cached session in place.
            Assert.Same(bob, SignOn("bob", "pass"));
        }
    }
#pragma warning restore 618
}
