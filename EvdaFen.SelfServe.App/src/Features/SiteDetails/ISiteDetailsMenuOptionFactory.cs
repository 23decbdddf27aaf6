/*
 * Builds the site details menu options, given whether the user has access to an app box.
 */
using EvdaFen.SelfServe.App.Core.Menus;

namespace EvdaFen.SelfServe.App.Features.SiteDetails
{
    public interface ISiteDetailsMenuOptionFactory
    {
        MenuOption[] BuildSiteDetailsMenuOptions(bool userHasAccessToAnAppBox);
    }
}
