/*
 * Builds the help-and-support menu: the online help option always comes first, and the
 * reopen-lockers option is appended only when the dynamic access configuration service reports the
 * user as dynamic.
 */
using System.Collections.Generic;
using EvdaFen.SelfServe.App.Core.Menus;
using EvdaFen.SelfServe.App.Services;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.Home
{
    public interface IHelpSupportMenuOptionFactory : IMenuOptionFactory
    {
    }

    public class HelpSupportMenuOptionFactory : MenuOptions, IHelpSupportMenuOptionFactory
    {
        private readonly IDynamicAccessConfigurationService _dynamicAccessConfigurationService;

        public HelpSupportMenuOptionFactory(IDynamicAccessConfigurationService dynamicAccessConfigurationService)
        {
            _dynamicAccessConfigurationService = dynamicAccessConfigurationService;
        }

        public MenuOption[] BuildOptions()
        {
            List<MenuOption> list = new List<MenuOption>
            {
                OnlineHelpAndSupportOption()
            };

            // Asked on every BuildOptions call rather than cached, so each rebuild reflects the
            // service's current answer.
            if (_dynamicAccessConfigurationService.UserIsDynamic())
            {
                list.Add(ReopenLockers());
            }
            
            return list.ToArray();
        }
    }
}
