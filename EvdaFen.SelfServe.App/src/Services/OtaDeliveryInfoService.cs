/*
 * Fetches OTA delivery details for a company code and collection code from the delivery API. It
 * chooses a token first: the user token if a user is authenticated, otherwise the client
 * credentials token. When neither is available it signs in with client credentials. The URL comes
 * from the app configuration and the request goes through the client wrapper, and a null response
 * is returned as null. Failures surface as DeliveryInfoServiceException: a failed sign-in throws
 * one directly, an existing one is rethrown unchanged, and any other exception is logged and
 * wrapped together with the original.
 */
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.AppLockAccess;
using EvdaFen.SelfServe.App.Common.AppLockAccess.OpenOperations;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Features.SignIn;
using EvdaFen.SelfServe.App.Security;
using EvdaFen.SelfServe.Core;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Services
{
    public class OtaDeliveryInfoService : IOtaDeliveryInfoService
    {
        private readonly ILogger _logger;
        private readonly IAppConfiguration _appConfiguration;
        private readonly IClientWrapper _clientWrapper;
        private readonly IAuthenticationService _authenticationService;

        public OtaDeliveryInfoService(
            ILogger logger,
            IAppConfiguration appConfiguration,
            IClientWrapper clientWrapper,
            IAuthenticationService authenticationService)
        {
            _logger = logger;
            _appConfiguration = appConfiguration;
            _clientWrapper = clientWrapper;
            _authenticationService = authenticationService;
        }

        public async Task<OtaDetails> GetDeliveryInfo(string companyCode, string collectionCode)
        {
            // Check we can communicate with the API
            SignInResult signInResult;
            // Names the token the client wrapper should use. User authentication is checked before
            // client authentication, so a signed-in user's token takes precedence.
            string tokenClaim;
            if (await _authenticationService.IsUserAuthenticated())
            {
                tokenClaim = "UserToken";
            }
            else if (_authenticationService.IsClientAuthenticated())
            {
                tokenClaim = "ClientCredentialsToken";
            }
            else
            {
                tokenClaim = null;
                // This sign-in runs outside the try block, so an unsuccessful result throws
                // without the error log below. An exception thrown by SignInClientCreds itself
                // also escapes unwrapped.
                signInResult = await _authenticationService.SignInClientCreds();
                if (signInResult != Features.SignIn.SignInResult.Successful)
                {
                    throw new DeliveryInfoServiceException(
                        $"API call was not successful trying to get latest delivery data. Sign in result: [{signInResult}]");
                }
                tokenClaim = "ClientCredentialsToken";
            }

            try
            {
                var apiUrl = _appConfiguration.OtaGetDeliveryUrl(companyCode, collectionCode);

                // Get latest delivery info from API
                var latestDeliveryInfo = await _clientWrapper.GetDataAsync<OtaDetails>(
                    apiUrl, true, tokenClaim);
                if (latestDeliveryInfo == null)
                {
                    return null;
                }

                return latestDeliveryInfo;
            }
            catch (DeliveryInfoServiceException)
            {
                // This catch comes before the general catch, so a DeliveryInfoServiceException
                // raised during the call passes through unchanged instead of being logged and
                // wrapped again.
                throw;
            }
            catch (Exception e)
            {
                _logger.LogError($"Caught exception trying to get latest delivery data: {e}");
                throw new DeliveryInfoServiceException("Caught exception trying to get latest delivery data", e);
            }
        }
    }
}
