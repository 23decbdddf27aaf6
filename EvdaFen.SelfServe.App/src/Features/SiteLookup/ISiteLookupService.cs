/*
 * Searches sites asynchronously by one criteria string and returns a list of results.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Features.SiteLookup
{
    public interface ISiteLookupService
    {
        Task<IList<SiteSearchResult>> GetByCriteria(string criteria);
    }
}
