/*
 * Gets a field company's dynamic scan image; forceRefresh defaults to false.
 */
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.DTOs;

namespace EvdaFen.SelfServe.App.Services
{
    public interface IDynamicScanImageService
    {
        Task<DynamicScanImage> GetDynamicScanImage(int fieldCompanyId, bool forceRefresh = false);
    }
}
