// Stand-in for Xamarin.CommunityToolkit (not served): the app's localized strings for XAML, read from
// the resource manager that the app hands over at start.
using System;
using System.Globalization;
using System.Resources;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Xamarin.CommunityToolkit.Helpers
{
    /// <summary>
    /// Looks up the app's strings by key in the current UI culture.
    /// </summary>
    public class LocalizationResourceManager
    {
        private ResourceManager _resourceManager;

        public static LocalizationResourceManager Current { get; } = new LocalizationResourceManager();

        /// <summary>
        /// Sets the resource manager that the lookups read; the app calls this once at start.
        /// </summary>
        public void Init(ResourceManager resource)
        {
            _resourceManager = resource ?? throw new ArgumentNullException(nameof(resource));
        }

        /// <summary>
        /// The string stored under text for the current UI culture, or null when there is none.
        /// Translate binds to this indexer.
        /// </summary>
        public string this[string text]
        {
            get
            {
                if (_resourceManager == null)
                {
                    throw new InvalidOperationException("LocalizationResourceManager.Current.Init must be called first.");
                }

                return _resourceManager.GetString(text, CultureInfo.CurrentUICulture);
            }
        }
    }

    /// <summary>
    /// The toolkit's start-up call.
    /// </summary>
    public static class XCT
    {
        /// <summary>
        /// The XAML reader collects the XmlnsDefinition attributes of the assemblies loaded when it
        /// first reads a page; calling this before then loads this assembly, and with it the
        /// toolkit's XAML namespace.
        /// </summary>
        public static void Init()
        {
            System.Diagnostics.Trace.WriteLine($"[XCT] {typeof(XCT).Assembly.GetName().Name} loaded");
        }
    }
}

namespace Xamarin.CommunityToolkit.Extensions
{
    /// <summary>
    /// XAML markup `{xct:Translate Key}`: a one-way binding to the key's string in
    /// LocalizationResourceManager.Current (a binding, not a plain string).
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension<BindingBase>
    {
        public string Text { get; set; } = string.Empty;

        public BindingBase ProvideValue(IServiceProvider serviceProvider)
        {
            return new Binding($"[{Text}]", BindingMode.OneWay, source: LocalizationResourceManager.Current);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
