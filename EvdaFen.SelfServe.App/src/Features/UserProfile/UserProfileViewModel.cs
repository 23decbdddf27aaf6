/*
 * Declares the user profile view model, built on SecureViewModelBase, with only an empty
 * parameterless constructor and no members of its own.
 */
using EvdaFen.OAuth2.Core;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services.UserInfo;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using MvvmHelpers;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.UserProfile
{
    public class UserProfileViewModel : SecureViewModelBase
    {
        public UserProfileViewModel()
        {
        }
    }
}
