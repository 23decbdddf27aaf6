/*
 * Fetches OTA delivery details for a company code and a collection code.
 */
using System.Threading.Tasks;
using EvdaFen.SelfServe.Core;

namespace EvdaFen.SelfServe.App.Services
{
    public interface IOtaDeliveryInfoService
    {
        Task<OtaDetails> GetDeliveryInfo(string companyCode, string collectionCode);
    }
}
