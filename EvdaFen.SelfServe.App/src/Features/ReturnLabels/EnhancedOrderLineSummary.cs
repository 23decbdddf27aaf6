using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.ReturnLabels
{
    /// <summary>
    /// One line of a draft return label order, with the product's SKU and description for
    /// display. IsFlagged marks a line the server refused (over the order threshold) and notifies
    /// the list when it changes.
    /// </summary>
    public class EnhancedOrderLineSummary : ObservableObject
    {
        public int FieldCompanyProductId { get; set; }

        public short Qty { get; set; }

        public string Sku { get; set; }

        public string Description { get; set; }

        private bool _isFlagged;
        public bool IsFlagged
        {
            get => _isFlagged;
            set => SetProperty(ref _isFlagged, value);
        }
    }
}
