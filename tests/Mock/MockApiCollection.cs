using System;
using System.IO;
using System.Reflection;
using EvdaFen.SelfServe.App.Common.Config;
using WireMock.Server;
using Xunit;

namespace EvdaFen.Tests.Mock
{
    /// <summary>
    /// Every test that uses the mock API on localhost:5001 goes in this collection, so that they
    /// run one after another and never beside another collection. The collection's fixture starts
    /// the mock once and stops it when the collection is done.
    /// </summary>
    [CollectionDefinition("MockApi", DisableParallelization = true)]
    public class MockApiCollection : ICollectionFixture<MockApiFixture>
    {
    }

    /// <summary>
    /// Starts the mock as the app does in Demo mode: SelfServeApiMock.Config.StartUp with the
    /// persisted config read by PersistentConfigService, here from a temporary folder whose config
    /// holds one stored mapping (a path of its own, which no built-in stub answers).
    /// </summary>
    public sealed class MockApiFixture : IPersistentConfigFolderLocationProvider, IDisposable
    {
        public const string StoredSettingsMapping = @"{ ""WiremockConfigurations"": [ {
            ""Request"": { ""Path"": ""/StoredMappingProbe"", ""Methods"": [ ""GET"" ] },
            ""Response"": { ""StatusCode"": 200, ""Headers"": { ""Content-Type"": ""application/json"" },
                ""BodyAsJson"": [ { ""Name"": ""StoredSetting"", ""Value"": ""On"", ""Type"": ""bool"" } ] } } ] }";

        private readonly string _folder;

        public MockApiFixture()
        {
            _folder = Directory.CreateTempSubdirectory("evdafen-mock-").FullName;
            File.WriteAllText(Path.Combine(_folder, PersistentConfigService.FileName), StoredSettingsMapping);

            Configuration = new SsApiMockConfiguration();
            SelfServeApiMock.Config.StartUp(new PersistentConfigService(this));
        }

        /// <summary>
        /// The app's configuration for the mock environment, which names the mock's addresses.
        /// </summary>
        public SsApiMockConfiguration Configuration { get; }

        public string GetFolderLocation() => _folder;

        /// <summary>
        /// The mock's one server, which Config keeps in a private static field.
        /// </summary>
        internal static WireMockServer Server => (WireMockServer)ServerField.GetValue(null);

        private static FieldInfo ServerField => typeof(SelfServeApiMock.Config).GetField("server", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// Config keeps its one server in a private static field and has no stop of its own: the
        /// server is stopped and the field cleared, so that a later StartUp starts a new one.
        /// </summary>
        public void Dispose()
        {
            Server?.Stop();
            ServerField.SetValue(null, null);
            Directory.Delete(_folder, true);
        }
    }
}
