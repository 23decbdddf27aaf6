using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Features.ReturnLabels;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.Configuration;
using EvdaFen.SelfServe.Core;
using Xunit;

namespace EvdaFen.Tests.App
{
    /// <summary>
    /// A return label order is built from the chosen labels across the ordering pages, and
    /// removing its last refused line ends the order.
    /// </summary>
    [Collection("MockApi")]
    public class FeaturesReturnLabelsTests
    {
        /// <summary>
        /// The company's return label list as the API gives it.
        /// </summary>
        private class LabelList : IEntityService<List<ReturnLabel>>
        {
            private readonly List<ReturnLabel> _labels = new List<ReturnLabel>
            {
                new ReturnLabel { FieldCompanyProductId = 11, Sku = "RL-A", Description = "Return label roll A" },
                new ReturnLabel { FieldCompanyProductId = 12, Sku = "RL-B", Description = "Return label roll B" },
                new ReturnLabel { FieldCompanyProductId = 13, Sku = "RL-C", Description = "Return label roll C" }
            };

            /// <summary>
            /// Only company 3168, the fixture's company, gets labels. Any other id gets null.
            /// </summary>
            public Task<List<ReturnLabel>> GetEntity(int id, bool useOffLineDataOnly = false, string tokenName = "UserToken") =>
                Task.FromResult(id == 3168 ? _labels : null);

            /// <summary>
            /// The service isn't expected to use these members, so each one throws and turns such a
            /// use into a test failure.
            /// </summary>
            public Task<List<ReturnLabel>> GetEntity(bool useOffLineDataOnly = false) => throw new NotSupportedException();
            public List<ReturnLabel> GetEntityFromCache() => throw new NotSupportedException();
            public List<ReturnLabel> GetEntityFromCache(int id) => throw new NotSupportedException();
            public void DeleteEntity(int id) => throw new NotSupportedException();
            public Task<List<ReturnLabel>> RefreshAsync() => throw new NotSupportedException();
            public Task<List<ReturnLabel>> RefreshAsync(int id) => throw new NotSupportedException();
        }

        private class Online : IConnectivityService
        {
            public bool IsConnected => true;
        }

        [Fact]
        public async Task Order_BuiltAcrossPages_LosesRemovedLines_AndEndsWithTheLast()
        {
            using var app = new FeaturesAppFixture();
            app.Controller.FieldCompanyConfiguration.ReturnLabelOrdering = new ReturnLabelOrderingConfiguration
            {
                ReturnLabelOrderingEnabled = true,
                BlackStripOrderingEnabled = true,
                DefaultReturnLabelOrderQuantity = 5
            };
            // Each page gets its own ordering service, as the container hands them out.
            ReturnLabelOrderingService Page() => new ReturnLabelOrderingService(
                app.Resolve<IInstanceService<EnhancedReturnLabelOrder>>(),
                new LabelList(), app.Controller, new Online());

            // The null choice is dropped: the order ends up with lines for 11 and 13 only.
            Assert.True(await Page().BeginOrder(new int?[] { 11, 13, null }));
            Page().DeliverToSite(20507, "14792 FRAT Park", new Address { Line1 = "1 Park Road" });

            var order = Page().GetReturnLabelOrder();
            // With both return label and black strip ordering enabled, the order type is the
            // combined one.
            Assert.Equal((int)ReturnLabelOrderType.ReturnAndBlackStripeLabels, order.OrderType);
            Assert.Equal(new[] { 11, 13 }, order.OrderLineSummaries.Select(x => x.FieldCompanyProductId));
            // Each line takes DefaultReturnLabelOrderQuantity, here 5.
            Assert.All(order.OrderLineSummaries, x => Assert.Equal(5, x.Qty));
            Assert.Equal((3356056, 3168, FieldPersonOrderChannel.SelfServeApp, 20507), (order.FieldPersonId, order.FieldCompanyId, order.OrderChannel, order.SiteId));
            Assert.True(order.DeliverToSiteRequested());

            // Every Page() is a new service but still sees what earlier pages chose. The order
            // lives in the instance service from the container, not in the ordering service.
            var confirmPage = Page();
            var lines = confirmPage.GetEnhancedReturnLabelOrder().EnhancedOrderLineSummaries;
            // SKUs come from the label list by product id: 11 gives RL-A and 13 gives RL-C.
            Assert.Equal(new[] { "RL-A", "RL-C" }, lines.Select(x => x.Sku));

            confirmPage.RemoveItem(lines[0]);
            // The removal made through one page shows up in a fresh one: only 13 is left.
            Assert.Equal(new[] { 13 }, Page().GetReturnLabelOrder().OrderLineSummaries.Select(x => x.FieldCompanyProductId));

            // lines is a snapshot taken before the first removal, so lines[1] is still the 13
            // line. Removing the last line leaves the summaries null, not an empty list.
            confirmPage.RemoveItem(lines[1]);
            Assert.Null(Page().GetEnhancedReturnLabelOrder().EnhancedOrderLineSummaries);
        }
    }
}
