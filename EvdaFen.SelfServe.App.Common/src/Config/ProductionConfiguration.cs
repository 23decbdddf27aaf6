/*
 * Configures production with its own credentials, secrets, encryption key and host. The
 * environment label comes from a resource string rather than a literal, and logging is set more
 * coarsely than the base default.
 */
namespace EvdaFen.SelfServe.App.Common.Config
{
    public class ProductionConfiguration : AppConfigurationBase
    {
        public ProductionConfiguration()
        {
            // Overrides the base Verbose default, so production logs at Debug level.
            LogLevel = Logging.LogLevel.Debug;

            ClientId = "<production-client-id>";
            Secret = "<production-client-secret>";
            AppCenterSecret = "ios=<production-appcenter-ios-secret>;android=<production-appcenter-android-secret>";
            EncryptionKey = "<production-encryption-key>";
            OAuthUrl = "https://secure.service.example/identityserver/core";
            ApiBaseUrl = "https://secure.service.example/api/selfserve/v1";
            Environment = Resources.ProductionVersionDescription;
            PasswordResetUrl = "https://secure.service.example/Auth/SignInAssistance";
        }
    }
}
