/*
 * Points the app at a local API mock by giving the identity and API bases the same local address.
 * The credentials and secrets are set as in the other environments, and the password reset link
 * still uses the CI host.
 */
namespace EvdaFen.SelfServe.App.Common.Config
{
    public class SsApiMockConfiguration : AppConfigurationBase
    {
        public SsApiMockConfiguration()
        {
            ClientId = "<client-id>";
            Secret = "<client-secret>";
            AppCenterSecret = "ios=<appcenter-ios-secret>;android=<appcenter-android-secret>";
            EncryptionKey = "<encryption-key>";
            // Identity and API calls share one port, so the token URL becomes this same base plus
            // /connect/token.
            string port = "5001";
            OAuthUrl = "http://localhost:" + port;
            ApiBaseUrl = "http://localhost:" + port;
            Environment = "SS API MOCK";
            PasswordResetUrl = "https://ci.service.example/Auth/SignInAssistance";
        }
    }
}
