using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using EvdaFen.SelfServe.App.Pages;

namespace EvdaFen.SelfServe.App.Features.TestCard
{
    public partial class DataTrial
    {
	}
}
