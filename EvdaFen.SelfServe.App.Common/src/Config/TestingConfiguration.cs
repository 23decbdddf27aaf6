/*
 * Configures the testing environment with its own credentials, secrets, encryption key, identity
 * and API host. The environment label is read from the TestVersionDescription resource rather than
 * written as a literal, and all other settings keep their base defaults.
 */
namespace EvdaFen.SelfServe.App.Common.Config
{
    public class TestingConfiguration : AppConfigurationBase
    {                 
        public TestingConfiguration()
        {
            ClientId = "<client-id>";
            Secret = "<client-secret>";
            AppCenterSecret = "ios=<appcenter-ios-secret>;android=<appcenter-android-secret>";
            EncryptionKey = "<encryption-key>";
            OAuthUrl = "https://testing.service.example/identityserver/core";
            ApiBaseUrl = "https://testing.service.example/api/selfserve/v1";
            Environment = Resources.TestVersionDescription;
            PasswordResetUrl = "https://testing.service.example/Auth/SignInAssistance";
        }
    }
}
