using EvdaFen.OAuth2.Core;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.Configuration;
using EvdaFen.SelfServe.Core;
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Common.Services
{
    /// <summary>
    /// Holds the signed-in user's session state; SignOutType records why the user was signed out.
    /// </summary>
    public interface IApplicationController
    {
        EvdaFen.OAuth2.Core.UserInfo UserInfo { get; set; }
        FieldCompanyConfiguration FieldCompanyConfiguration { get; set; }
        DynamicAccessConfiguration DynamicAccessConfiguration { get; set; }
        /// <summary>
        /// How the app behaves at the user's site, such as where a return goes once a locker is
        /// chosen.
        /// </summary>
        SiteConfiguration SiteConfiguration { get; }
        void SignOut(SignOutType signOutType);
        Task<bool> DoGetCameraPermissions();
        void Sleep();
        void ShowHomePage();
        void StartDynamicCollections();
        void StartDynamicReturns();
        /// <summary>
        /// Completes once the user has dismissed the message.
        /// </summary>
        Task DisplayPopUpMessage(string message);
        /// <summary>
        /// Moves the user on from a finished step to where the app's current state leads.
        /// </summary>
        Task RouteBasedOnState();
        bool RefreshInProgress { get; set; }

    }
}
