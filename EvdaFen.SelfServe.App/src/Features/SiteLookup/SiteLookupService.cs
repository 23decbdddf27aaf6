/*
 * Runs a site search by sending a GET to the configured search URL for the given criteria and
 * deserialising the JSON body into SiteSearchResult items. A stored "UserToken" is attached as a
 * bearer token when present. The result is an empty list when offline or when the request or
 * parsing fails. A request failure whose message mentions 401 also triggers an automatic sign-out.
 */
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.TokenData;
using IdentityModel.Client;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;


namespace EvdaFen.SelfServe.App.Features.SiteLookup
{
    public class SiteLookupService : ISiteLookupService
    {
        private readonly ILogger _logger;
        private readonly IAppConfiguration _appConfiguration;
        private readonly ITokenStore _tokenStore;
        private readonly IApplicationController _applicationController;
        private readonly IConnectivityService _connectivityService;

        public SiteLookupService(ILogger logger,
            IAppConfiguration appConfiguration,
            ITokenStore tokenStore,
            IApplicationController applicationController,
            IConnectivityService connectivityService)
        {
            _logger = logger;
            _appConfiguration = appConfiguration;
            _tokenStore = tokenStore;
            _applicationController = applicationController;
            _connectivityService = connectivityService;
        }

        public async Task<IList<SiteSearchResult>> GetByCriteria(string criteria)
        {
            // The connectivity check happens before any HTTP work, so offline calls never build a
            // URL or a client.
            if (!_connectivityService.IsConnected)
            {
                // Task.FromResult(...).Result is an already-completed task, so this simply yields
                // a new empty list.
                return Task.FromResult(new List<SiteSearchResult>()).Result;
            }
            string url = _appConfiguration.SiteSearchUrl(criteria);

            // A new HttpClient is created for each search and disposed when the using block ends.
            using (var client = new HttpClient())
            {
                try
                {
                    var token = _tokenStore.Get("UserToken");
                    // With no stored token the request is still sent, just without an
                    // Authorization header.
                    if (token != null)
                    {
                        client.SetBearerToken(token.AccessToken);
                    }

                    // A JSON body of null deserialises to a null list, which is returned as is;
                    // callers must handle null as well as empty.
                    return JsonConvert.DeserializeObject<IList<SiteSearchResult>>(await client.GetStringAsync(url));
                }
                catch (HttpRequestException e)
                {
                    // The 401 case is found by searching the exception message text, not by
                    // reading a status code.
                    if (e.Message.Contains("401"))
                    {
                        _logger.LogDebug("User needs to sign out");
                        _applicationController.SignOut(SignOutType.Auto);
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex.Message);
                }

                // Every caught failure path falls through to here and returns an empty list rather
                // than rethrowing.
                return Task.FromResult(new List<SiteSearchResult>()).Result;
            }
        }
    }
}
