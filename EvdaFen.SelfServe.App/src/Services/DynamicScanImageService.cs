/*
 * Fetches the dynamic scan image for a field company through the generic entity service, either
 * forcing a refresh or using the service's normal lookup.
 */
using EvdaFen.SelfServe.App.Common.DTOs;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.ObjectPersistence;
using EvdaFen.SelfServe.App.ObjectPersistence;
using EvdaFen.SelfServe.App.Services.RemoteDataRetrieval;
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Services
{
    public class DynamicScanImageService : IDynamicScanImageService
    {
        private readonly IEntityService<DynamicScanImage> _dynamicScanImageEntityService;
        private readonly ILogger _logger;
        
        public DynamicScanImageService(IEntityService<DynamicScanImage> entityService, ILogger logger) 
        {
            _dynamicScanImageEntityService = entityService;
            _logger = logger;
        }

        public async Task<DynamicScanImage> GetDynamicScanImage(int fieldCompanyId, bool forceRefresh = false)
        {
            _logger.LogDebug($"Getting dynamic scan image from API");

            // When forceRefresh is true the call goes straight to RefreshAsync. Otherwise
            // GetEntity is called with the same field company id, false and the "UserToken"
            // string, whose handling lies inside the entity service.
            if (forceRefresh)
                return await _dynamicScanImageEntityService.RefreshAsync(fieldCompanyId);

            return await _dynamicScanImageEntityService.GetEntity(fieldCompanyId, false,"UserToken");
        }
    }
}
