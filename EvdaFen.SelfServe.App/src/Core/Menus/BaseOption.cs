/*
 * Bindable base for a menu entry holding an image, title, detail text and position index. Each
 * setter goes through SetProperty, which stores the value and raises PropertyChanged only when it
 * differs from the current one, so bound views refresh only on real changes.
 */
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Core.Menus
{
    public class BaseOption : ObservableObject
    {
        private string _image;
        public string Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }

        private string _title;
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        private string _detail;
        public string Detail
        {
            get => _detail;
            set => SetProperty(ref _detail, value);
        }

        private int _index;
        public int Index
        {
            get => _index;
            set => SetProperty(ref _index, value);
        }
    }
}
