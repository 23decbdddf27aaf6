using System;
using System.IO;
using EvdaFen.SelfServe.Host;
using Phone;
using Xunit;

namespace EvdaFen.Tests.Host
{
    /// <summary>
    /// The start, as `dotnet run --project host` does it: the stand-in phone, the container, App
    /// and its Start, with the config shipped beside the host.
    /// </summary>
    [Collection("MockApi")]
    public class HostStartTests
    {
        [Fact]
        public void Start_RefreshesThenShowsTheSignInPage()
        {
            var data = Path.Combine(Path.GetTempPath(), "evdafen-host-" + Guid.NewGuid().ToString("N"));
            PhonePlatform.Init();

            Program.Start(data, AppContext.BaseDirectory);

            Assert.Contains("(SignInPage)", PhonePlatform.Execute("wait 5"));
        }
    }
}
