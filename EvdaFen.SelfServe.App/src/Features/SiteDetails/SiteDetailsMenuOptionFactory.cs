/*
 * Builds the site-details menu. The site-map and site-search options always appear, in that order.
 * The open-locker-with-phone option is appended last, and only for a non-dynamic user with app-box
 * access.
 */
using EvdaFen.SelfServe.App.Core.Menus;
using EvdaFen.SelfServe.App.Services;
using System.Collections.Generic;

namespace EvdaFen.SelfServe.App.Features.SiteDetails
{
    public class SiteDetailsMenuOptionFactory : MenuOptions, ISiteDetailsMenuOptionFactory
    {
        private readonly IDynamicAccessConfigurationService _dynamicAccessConfigurationService;

        public SiteDetailsMenuOptionFactory(IDynamicAccessConfigurationService dynamicAccessConfigurationService)
        {
            _dynamicAccessConfigurationService = dynamicAccessConfigurationService;
        }

        public MenuOption[] BuildSiteDetailsMenuOptions(bool userHasAccessToAnAppBox)
        {
            var options = new List<MenuOption>
            {
                ViewSiteMapOption(),
                SiteSearchOption(),
            };
            // Both conditions must hold: a dynamic user never gets the locker option, even with
            // app-box access.
            if (!_dynamicAccessConfigurationService.UserIsDynamic() && userHasAccessToAnAppBox)
            {
                options.Add(SiteDetailsMenuOpenLockerWithMyPhoneOption());
            }
            return options.ToArray();
        }
    }
}
