/*
 * Supplies the OAuth2 user info, optionally from offline data only, and can delete it or refresh
 * it asynchronously.
 */
using EvdaFen.OAuth2.Core;
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Common.Services.UserInfo
{
    public interface IUserInfoService
    {
        Task<EvdaFen.OAuth2.Core.UserInfo> GetUserInfo(bool useOffLineDataOnly = false);

        void Delete();

        Task Refresh();
    }
}
