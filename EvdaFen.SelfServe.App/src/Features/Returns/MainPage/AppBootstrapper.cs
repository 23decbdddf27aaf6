using Autofac;

namespace EvdaFen.SelfServe.App.Features.Returns.MainPage
{
    /// <summary>
    /// Holds the returns flow's container: a lifetime scope of the app container tagged
    /// "Returns". Registering it again ends the previous scope, so services scoped to one returns
    /// visit are released when the next one starts.
    /// </summary>
    public class AppBootstrapper
    {
        private const string ReturnsScopeTag = "Returns";

        private ILifetimeScope ReturnsContainer { get; set; }

        public void RegisterReturnsContainer()
        {
            ReturnsContainer?.Dispose();
            ReturnsContainer = App.Container.BeginLifetimeScope(ReturnsScopeTag);
        }
    }
}
