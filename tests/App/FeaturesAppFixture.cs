using System;
using Autofac;
using EvdaFen.OAuth2.Core;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.Configuration;
using Xunit;

namespace EvdaFen.Tests.App
{
    /// <summary>
    /// The app's container with a signed-in user and their company's configuration.
    /// </summary>
    public sealed class FeaturesAppFixture : IDisposable
    {
        private readonly AppContainer _app = new AppContainer();

        public FeaturesAppFixture()
        {
            Controller = _app.Resolve<IApplicationController>();
            // The ids are strings here, yet the return label test expects 3356056 and 3168 back as
            // numbers on the order. Its label list answers only for company 3168.
            Controller.UserInfo = new UserInfo { FieldPersonId = "3356056", FieldCompanyId = "3168" };
            Controller.FieldCompanyConfiguration = new FieldCompanyConfiguration();
        }

        public IApplicationController Controller { get; }

        public T Resolve<T>(params Autofac.Core.Parameter[] parameters) => _app.Container.Resolve<T>(parameters);

        public void Dispose() => _app.Dispose();
    }
}
