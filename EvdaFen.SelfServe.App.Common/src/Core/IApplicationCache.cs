/*
 * Keeps the selected site id as a nullable int, so it can be unset.
 */
namespace EvdaFen.SelfServe.App.Common.Core
{
    public interface IApplicationCache
    {
        int? SelectedSiteId { get; set; }
    }
}
