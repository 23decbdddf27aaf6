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
        void SignOut(SignOutType signOutType);
        Task<bool> DoGetCameraPermissions();
        void Sleep();
        void ShowHomePage();
        void StartDynamicCollections();
        void StartDynamicReturns();
        void DisplayPopUpMessage(string message);
        bool RefreshInProgress { get; set; }

    }
}
