/*
 * Looks up a XAML-supplied resource key in the Resources class and returns the localized string
 * for Xamarin.Forms markup. How a missing key is handled depends on the app mode read from the
 * global container.
 */
using System;
using System.Resources;
using Autofac;
using EvdaFen.SelfServe.App.Common.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App
{
    /// <summary>
    /// ContentProperty lets XAML set Text without naming the property.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension<string>
    {
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return this.ProvideValue(serviceProvider);
        }

        public string ProvideValue(IServiceProvider serviceProvider)
        {
            // A new ResourceManager is built on every call, and GetString looks the key up for the
            // current UI culture.
            ResourceManager resourceManager = new ResourceManager(typeof(Resources));
            
            string translation = resourceManager.GetString(Text);

            // A missing key fails loudly outside Production, so typos surface during development;
            // in Production the raw key is shown instead.
            if (translation == null)
            {
                // The container is consulted only when a key is missing, so App.Container must
                // already be built by the time such a page is inflated.
                IAppModeService appModeService = App.Container.Resolve<IAppModeService>();

                AppMode mode = appModeService.GetMode();

                if (mode != AppMode.Production)
                {
                    throw new ArgumentException(
                    $"Key '{Text}' was not found in resources");    
                }

                return Text;
            }

            return translation;
        }

        /// <summary>
        /// An empty string default means a Translate used with no key looks up an empty key.
        /// </summary>
        public string Text { get; set; } = string.Empty;
    }
}
