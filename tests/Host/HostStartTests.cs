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
            Assert.Contains("(OTASignInPage)", PhoneSession.Start());

            var home = PhoneSession.Run("type 4 thin7050", "type 5 password", "tap 6", "wait 8");

            Assert.Contains("(HomePage)", home);
            Assert.Contains("Sign out", home);
        }
    }
}
