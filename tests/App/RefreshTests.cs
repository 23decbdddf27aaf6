using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.LockerInfoData;
using EvdaFen.SelfServe.App.Core;
using EvdaFen.SelfServe.App.Features.LockerDoors.KeyManagement;
using EvdaFen.SelfServe.App.Features.SignIn;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Tasks.Refresh;
using EvdaFen.SelfServe.Core;
using Xamarin.Forms;
using Xunit;

namespace EvdaFen.Tests.App
{
    /// <summary>
    /// The refresh runner loads the signed-in user's data from the mock API and keeps it on
    /// the device.
    /// </summary>
    [Collection("MockApi")]
    public class RefreshTests
    {
        /// <summary>
        /// Subscribes before running the refresh so the completion message cannot be missed. The
        /// 30-second wait turns a missing message into a TimeoutException instead of a hang.
        /// </summary>
        private static async Task<RefreshCompletedResult> Refresh(AppContainer app)
        {
            var completed = new TaskCompletionSource<RefreshCompletedResult>();
            var subscriber = new object();
            var messagingCenter = app.Resolve<IMessagingCenter>();
            messagingCenter.Subscribe<RefreshCompletedResult>(subscriber, nameof(RefreshCompletedResult), message => completed.TrySetResult(message));

            try
            {
                await app.Resolve<RefreshDataTaskRunner>().Run(CancellationToken.None);
                return await completed.Task.WaitAsync(TimeSpan.FromSeconds(30));
            }
            finally
            {
                // Always unsubscribes, so the subscriber does not outlive this call whether the
                // refresh completed or timed out.
                messagingCenter.Unsubscribe<RefreshCompletedResult>(subscriber, nameof(RefreshCompletedResult));
            }
        }

        [Fact]
        public async Task Refresh_StoresUserInfo_Keys_Site_Doors_AndDeliveries()
        {
            using var app = new AppContainer();
            // Refresh needs a signed-in user. The last test shows that without one the user info
            // step fails.
            Assert.Equal(SignInResult.Successful, await app.Resolve<ISignInService>().DoSignIn("thin7050", "a password"));

            var result = await Refresh(app);

            Assert.Equal(DataRetrievalResultState.Ok, result.RetrievalResultState);
            Assert.Equal("3356056", result.UserInfo.FieldPersonId);
            Assert.Equal(3168, result.FieldCompanyConfig.FieldCompanyId);
            Assert.True(result.DynamicAccessConfig.AccessGranted);
            // The keys are loaded by the same field person id that the user info reported as a
            // string above.
            Assert.NotEmpty((await app.Resolve<IAppLockerKeyService>().LoadKeysForFieldPerson(3356056)).AppLockerKeys);
            // Looked up by 118, the cached site comes back with Id 20507, so the cache key and the
            // site's Id are not the same number.
            Assert.Equal(20507, app.Resolve<IEntityService<Site>>().GetEntityFromCache(118).Id);
            Assert.Equal(new[] { 2365, 6576, 29347 }, app.Resolve<ILockerInfoStore>().GetAll().Select(x => x.LockId).OrderBy(x => x));
            Assert.Equal(2, (await app.Resolve<IDeliveryInfoService>().GetAllDeliveriesAsync()).Count);
        }

        [Fact]
        public async Task Refresh_WithoutASignedInUser_FailsOnTheUserInfo()
        {
            using var app = new AppContainer();

            // Without a sign-in the refresh still completes and reports Error with no user info,
            // rather than throwing.
            var result = await Refresh(app);

            Assert.Equal(DataRetrievalResultState.Error, result.RetrievalResultState);
            Assert.Null(result.UserInfo);
        }
    }
}
