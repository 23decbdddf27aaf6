using EvdaFen.SelfServe.App.Common.Data;

namespace EvdaFen.SelfServe.App.Common.Services.TokenData
{
    /// <summary>
    /// Tokens kept by name, e.g. "UserToken" and "ClientCredentialsToken".
    /// </summary>
    public interface ITokenStore : IBaseSQLiteStore<Token>
    {
    }
}
