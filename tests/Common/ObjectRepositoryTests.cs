/*
 * Saves a user's details through ObjectRepository into a temporary folder, loads them back with
 * the version stamp, then edits the saved text directly and expects the next load to give nothing
 * back.
 */
using System.IO;
using EvdaFen.OAuth2.Core;
using EvdaFen.SelfServe.App.Common.PlatformInterfaces;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Utils;
using EvdaFen.SelfServe.App.ObjectPersistence;
using Xunit;

namespace EvdaFen.Tests.Common
{
    /// <summary>
    /// The signed-in user's details are kept in a file with a hash of their content, and a
    /// file changed behind the app's back is not trusted.
    /// </summary>
    public class ObjectRepositoryTests
    {
        /// <summary>
        /// Fixed version provider; the assertion on loaded.Version shows the saved record carries
        /// this Version string.
        /// </summary>
        private class AppVersion : IAppVersionProvider
        {
            public string Version => "01.02.03";
            public string Build => "1";
        }

        [Fact]
        public void SavedObject_LoadsBack_ButATamperedFileIsRefused()
        {
            // Disposing the folder at the end closes the logger and deletes the file with it.
            using var folder = new CommonTestFolder();
            var path = Path.Combine(folder.Path, "userinfo.json");
            var repository = new ObjectRepository<UserInfo>(new StringHasher(), new FileEditor(), new AppVersion(), folder.Logger, new DateTimeService());

            repository.Save(new UserInfo { FieldPersonId = "3356056", FieldCompanyId = "3168", Town = "Sampletown" }, path);

            var loaded = repository.Load(path);
            Assert.Equal("01.02.03", loaded.Version);
            Assert.Equal("3356056", loaded.UnderlyingObject.FieldPersonId);
            Assert.Equal("Sampletown", loaded.UnderlyingObject.Town);

            // Only the person id in the raw text changes; the load after it must then return null.
            File.WriteAllText(path, File.ReadAllText(path).Replace("3356056", "9999999"));

            Assert.Null(repository.Load(path));
        }
    }
}
