using System;
using System.Windows.Input;

using Xamarin.CommunityToolkit.ObjectModel;

using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;

namespace EvdaFen.SelfServe.App.ViewModels
{
    public abstract class ViewModelBase : ObservableObject
    {
        /// <summary>
        /// Uses the runtime type, so log lines name the concrete derived view model rather than
        /// this base class.
        /// </summary>
        private string _className => $"[{GetType().Name}]";

        /// <summary>
        /// Gets or sets the controller.
        /// </summary>
        /// <value>The controller.</value>
        public IApplicationController Controller { get; set; }

        /// <summary>
        /// Set by property injection rather than the constructor. The lifecycle hooks below
        /// dereference it, so it must be assigned before any of them runs.
        /// </summary>
        public ILogger Logger { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is busy.
        /// </summary>
        /// <value><c>true</c> if this instance is busy; otherwise, <c>false</c>.</value>
        public bool IsBusy
        {
            // A plain auto-property with no change notification, so bindings will not see updates
            // to it.
            get;
            set;
        }

        /// <summary>
        /// Initializes the with passed data.
        /// </summary>
        /// <param name="initData">Init data.</param>
        public virtual void Init(object initData)
        {

        }

        string _pageTitle;
        /// <summary>
        /// Gets or sets the title of the page.
        /// </summary>
        /// <value>The page title.</value>
        public string PageTitle
        {
            get
            {
                return _pageTitle;
            }
            set
            {
                SetProperty(ref _pageTitle, value);
            }
        }

        private ICommand _cancelCommand;
        /// <summary>
        /// Gets or sets the cancel command.
        /// </summary>
        /// <value>The cancel command.</value>
        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand;
            }
            set
            {
                SetProperty(ref _cancelCommand, value);
            }
        }

        /// <summary>
        /// Occurs when the View using this viewmodel is disappearing
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        protected virtual void ViewIsDisappearing(object sender, EventArgs e)
        {
            // Overrides that skip the base call also lose this debug trace.
            Logger.LogDebug($"{_className}.[ViewIsDisappearing]");
        }

        /// <summary>
        /// Occurs when the View using this viewmodel is appearing
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        protected virtual void ViewIsAppearing(object sender, EventArgs e)
        {
            Logger.LogDebug($"{_className}.[ViewIsAppearing]");
        }

        /// <summary>
        /// Called when the View this viewmodel uses is appearing
        /// </summary>
        public virtual void OnAppearing() 
        {
            // Overrides should call base to keep the lifecycle trace in the log.
            Logger.LogDebug($"{_className}.[OnAppearing]");
        }

        /// <summary>
        /// Called when the View this viewmodel uses is disappearing
        /// </summary>
        public virtual void OnDisappearing() 
        {
            Logger.LogDebug($"{_className}.[OnDisappearing]");
        }
    }
}
