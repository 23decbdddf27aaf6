/*
 * Outcome of a token request: error flag, access and refresh tokens, their lifetime and the HTTP
 * status code.
 */
using System.Net;

namespace EvdaFen.SelfServe.App.Common.Security
{
    public class TokenResponse
    {
        public bool IsError { get; set; }

        public int ExpiresIn { get; set; }
        
        public string AccessToken { get; set; }
        
        public string RefreshToken { get; set; }
        
        public HttpStatusCode HttpStatusCode { get; set; }
    }
}
