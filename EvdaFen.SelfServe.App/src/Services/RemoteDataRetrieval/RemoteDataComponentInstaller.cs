/*
 * Registers with Autofac one RetrieveData<T> for each remote payload type the app downloads, each
 * exposed as IRetrieveData<T>. Every registration fills the instance's Url delegate in an
 * OnActivating handler. The handler reads the endpoint from an IAppConfiguration resolved from the
 * same context, so the URL is attached at activation, before a consumer can call Retrieve.
 */
using Autofac;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.DTOs;
using EvdaFen.SelfServe.Core.AppLocker;

namespace EvdaFen.SelfServe.App.Services.RemoteDataRetrieval
{
	using Core = global::EvdaFen.SelfServe.Core;
	using Configuration = global::EvdaFen.SelfServe.Configuration;

	public class RemoteDataComponentInstaller : Module
	{
		protected override void Load(ContainerBuilder builder)
		{
			// This uses Autofac's default per-dependency lifetime, so each resolve activates a new
			// instance and reruns the handler that sets its Url. Without that handler, Url stays
			// null and Retrieve would fail on its first line.
			builder.RegisterType<RetrieveData<Core.DynamicAccessConfiguration>>()
				.As<IRetrieveData<Core.DynamicAccessConfiguration>>()
				.OnActivating(o =>
				   {
					   var cfg = o.Context.Resolve<IAppConfiguration>();
					   o.Instance.Url = cfg.DynamicAccessConfigurationUrl;
				   });

			builder.RegisterType<RetrieveData<AppLockerUserKeys>>()
				.As<IRetrieveData<AppLockerUserKeys>>()
				.OnActivating(o =>
				{
					var cfg = o.Context.Resolve<IAppConfiguration>();
					o.Instance.Url = cfg.ApplockerAvailableKeysUrl;
				});

			builder.RegisterType<RetrieveData<System.Collections.Generic.List<Core.Delivery>>>()
				.As<IRetrieveData<System.Collections.Generic.List<Core.Delivery>>>()
				.OnActivating(o =>
				{
					var cfg = o.Context.Resolve<IAppConfiguration>();
					// This lambda ignores the int id that Retrieve passes, so every call for the
					// deliveries list hits the same URL. The delivery details registration below
					// works the same way.
					o.Instance.Url = i => cfg.AllDeliveriesUrl();
				});

			builder.RegisterType<RetrieveData<Configuration.FieldCompanyConfiguration>>()
				.As<IRetrieveData<Configuration.FieldCompanyConfiguration>>()
				.OnActivating(o =>
				{
					var cfg = o.Context.Resolve<IAppConfiguration>();
					o.Instance.Url = cfg.FieldCompanyConfigUrl;
				});

			builder.RegisterType<RetrieveData<Core.DeliveryDetails>>()
				.As<IRetrieveData<Core.DeliveryDetails>>()
				.OnActivating(o =>
				{
					var cfg = o.Context.Resolve<IAppConfiguration>();
					o.Instance.Url = i => cfg.LatestDeliveriesUrl();
				});

			builder.RegisterType<RetrieveData<Core.Site>>()
				.As<IRetrieveData<Core.Site>>()
				.OnActivating(o =>
				{
					var cfg = o.Context.Resolve<IAppConfiguration>();
					o.Instance.Url = cfg.SiteDetailsUrl;
				});

			builder.RegisterType<RetrieveData<System.Collections.Generic.List<Core.ReturnLabel>>>()
				.As<IRetrieveData<System.Collections.Generic.List<Core.ReturnLabel>>>()
				.OnActivating(o =>
				{
					var cfg = o.Context.Resolve<IAppConfiguration>();
					o.Instance.Url = cfg.ReturnLabelListUrl;
				});

			builder.RegisterType<RetrieveData<DynamicScanImage>>()
				.As<IRetrieveData<DynamicScanImage>>()
				.OnActivating(o =>
				{
					var cfg = o.Context.Resolve<IAppConfiguration>();
					o.Instance.Url = cfg.DynamicImageScanConfigurationUrl;
				});
		}
	}
}
