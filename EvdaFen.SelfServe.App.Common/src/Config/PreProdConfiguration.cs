/*
 * Configures the pre-production environment by setting the client credentials, the per-platform
 * AppCenterSecret and the encryption key, pointing the identity and API base URLs at the
 * pre-production host and labelling it "PREPROD"; all other settings keep their base defaults.
 */
namespace EvdaFen.SelfServe.App.Common.Config
{
    public class PreProdConfiguration : AppConfigurationBase
    {
        public PreProdConfiguration()
        {
            ClientId = "<client-id>";
            Secret = "<client-secret>";
            AppCenterSecret = "ios=<appcenter-ios-secret>;android=<appcenter-android-secret>";
            EncryptionKey = "<encryption-key>";
            OAuthUrl = "https://preprod.service.example/identityserver/core";
            ApiBaseUrl = "https://preprod.service.example/api/selfserve/v1";
            Environment = "PREPROD";
            PasswordResetUrl = "https://preprod.service.example/Auth/SignInAssistance";
        }
    }
}
