using Xunit;

namespace EvdaFen.Tests.Host
{
    /// <summary>
    /// The start: the stand-in phone, the container, App and its Start, then sign-in.
    /// </summary>
    [Collection("MockApi")]
    public class HostStartTests
    {
        [Fact]
        public void Start_RefreshesThenSignsInToTheHomeMenu()
        {
            Assert.Contains("(SignInPage)", PhoneSession.Start());

            var home = PhoneSession.Run("type 1 thin7050", "type 2 password", "tap 3", "wait 8");

            Assert.Contains("(HomePage)", home);
            Assert.Contains("Sign out", home);
        }
    }
}
