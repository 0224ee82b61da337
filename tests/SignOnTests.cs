using NakedObjects.Architecture.Security;
using NakedObjects.Boot;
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
            Assert.Equal("ann", manager.Authenticate(new PasswordAuthenticationRequest("zed", null)).UserName);
        }
    }
}
