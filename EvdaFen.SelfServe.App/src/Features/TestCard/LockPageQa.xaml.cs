/*
 * Xamarin.Forms page with compiled XAML that hands a ManagerAndLock to its generic base page and
 * binds its controls to the view model that base supplies.
 */
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.Common;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.TestCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LockPageQa : ExtendedContentPage<LockPageQaModel>
    {
        public LockPageQa(ManagerAndLock mal) : base(mal)
        {
            this.InitializeComponent();
            // XAML bindings on this page resolve against the base class's ViewModel.
            this.BindingContext = this.ViewModel;
        }
    }
}
