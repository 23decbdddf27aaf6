/*
 * Configures the CI environment by setting the client credentials, the per-platform
 * AppCenterSecret and the encryption key, pointing both base URLs at the CI host and labelling the
 * environment "CI"; every other setting keeps its base default.
 */
namespace EvdaFen.SelfServe.App.Common.Config
{
    public class CiConfiguration : AppConfigurationBase
    {                 
        public CiConfiguration()
        {
            ClientId = "<client-id>";
            Secret = "<client-secret>";
            // Holds one value per platform as key=value pairs separated by a semicolon.
            AppCenterSecret = "ios=<appcenter-ios-secret>;android=<appcenter-android-secret>";
            EncryptionKey = "<encryption-key>";
            OAuthUrl = "https://ci.service.example/identityserver/core";
            ApiBaseUrl = "https://ci.service.example/api/selfserve/v1";
            Environment = "CI";
            PasswordResetUrl = "https://ci.service.example/Auth/SignInAssistance";
        }
    }
}
