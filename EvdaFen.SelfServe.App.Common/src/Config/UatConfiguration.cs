/*
 * Configures the UAT environment by setting the client credentials, the per-platform
 * AppCenterSecret and the encryption key, pointing the identity and API base URLs at the UAT host
 * and labelling it "UAT"; all other settings keep their base defaults.
 */
namespace EvdaFen.SelfServe.App.Common.Config
{
    public class UatConfiguration : AppConfigurationBase
    {
        public UatConfiguration()
        {
            ClientId = "<client-id>";
            Secret = "<client-secret>";
            AppCenterSecret = "ios=<appcenter-ios-secret>;android=<appcenter-android-secret>";
            EncryptionKey = "<encryption-key>";
            OAuthUrl = "https://uat.service.example/identityserver/core";
            ApiBaseUrl = "https://uat.service.example/api/selfserve/v1";
            Environment = "UAT";
            PasswordResetUrl = "https://uat.service.example/Auth/SignInAssistance";
        }
    }
}
