/*
 * Configures the dynamic returns error page, setting the inherited page header to the error icon
 * and the common error title when it is constructed.
 */
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public class ErrorPageViewModel : ReturnsViewModelBase
    {
        public ErrorPageViewModel(IDynamicReturnsManager dynamicReturnsManager) : base(dynamicReturnsManager)
        {
            PageHeaderIcon = PageHeaderControl.Icons.Error;
            PageHeaderTitle = Resources.Common_Error;
        }
    }
}
