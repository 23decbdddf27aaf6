/*
 * Configures the QA environment by setting the client credentials, the per-platform
 * AppCenterSecret and the encryption key, pointing the identity and API base URLs at the QA host
 * and labelling it "QA"; all other settings keep their base defaults.
 */
namespace EvdaFen.SelfServe.App.Common.Config
{
    public class QaConfiguration : AppConfigurationBase
    {                 
        public QaConfiguration()
        {
            ClientId = "<client-id>";
            Secret = "<client-secret>";
            AppCenterSecret = "ios=<appcenter-ios-secret>;android=<appcenter-android-secret>";
            EncryptionKey = "<encryption-key>";
            OAuthUrl = "https://qa.service.example/identityserver/core";
            ApiBaseUrl = "https://qa.service.example/api/selfserve/v1";
            Environment = "QA";
            PasswordResetUrl = "https://qa.service.example/Auth/SignInAssistance";
        }
    }
}
