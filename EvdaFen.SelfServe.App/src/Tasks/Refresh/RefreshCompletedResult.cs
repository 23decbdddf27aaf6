using EvdaFen.OAuth2.Core;
using EvdaFen.SelfServe.App.Common.Messages;
using EvdaFen.SelfServe.App.Core;
using EvdaFen.SelfServe.Configuration;
using EvdaFen.SelfServe.Core;

namespace EvdaFen.SelfServe.App.Tasks.Refresh
{
    /// <summary>
    /// Sent once at the end of a data refresh, under its class name, with what was loaded.
    /// </summary>
    public class RefreshCompletedResult : BaseMessage
    {
        public UserInfo UserInfo { get; set; }

        public FieldCompanyConfiguration FieldCompanyConfig { get; set; }

        public DynamicAccessConfiguration DynamicAccessConfig { get; set; }

        public DataRetrievalResultState RetrievalResultState { get; set; }
    }
}
