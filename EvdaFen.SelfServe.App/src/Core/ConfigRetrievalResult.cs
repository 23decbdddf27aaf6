/*
 * Carries the outcome of fetching the user's details and field company configuration, together
 * with a state that says whether the fetch worked. The state starts as Ok unless the constructor
 * is given another value. Passing null to either setter forces Error. A non-null value leaves the
 * current state as it is, so an earlier Error or UnAuthenticated state stays in place after later
 * sets.
 */
using System.Text;
using EvdaFen.SelfServe.App.Common.Messages;
using EvdaFen.SelfServe.Configuration;
using EvdaFen.OAuth2.Core;

namespace EvdaFen.SelfServe.App.Core
{
    public class ConfigRetrievalResult : BaseMessage
    {
        public UserInfo UserInfo { get; private set; }

        public FieldCompanyConfiguration FieldCompanyConfig { get; private set; }

        public DataRetrievalResultState DataRetrievalResultState { get; private set; }
        
        public ConfigRetrievalResult(DataRetrievalResultState initialState = DataRetrievalResultState.Ok)
        {
            DataRetrievalResultState = initialState;
        }

        public void SetUserInfo(UserInfo userInfo)
        {
            UserInfo = userInfo;
            
            if (userInfo == null)
            {
                DataRetrievalResultState = DataRetrievalResultState.Error;
            }
        }

        /// <summary>
        /// Returns the same instance, so a caller can mark the state and return the result in one
        /// expression. The three marker methods overwrite whatever state was set before.
        /// </summary>
        internal ConfigRetrievalResult RequiresAuthentication()
        {
            DataRetrievalResultState = DataRetrievalResultState.UnAuthenticated;
            return this;
        }

        internal ConfigRetrievalResult NoSignal()
        {
            DataRetrievalResultState = DataRetrievalResultState.NoSignal;
            return this;
        }

        internal ConfigRetrievalResult Error()
        {
            DataRetrievalResultState = DataRetrievalResultState.Error;
            return this;
        }

        public void SetFieldCompanyConfig(FieldCompanyConfiguration fieldCompanyConfiguration)
        {
            FieldCompanyConfig = fieldCompanyConfiguration;

            if (fieldCompanyConfiguration == null)
            {
                DataRetrievalResultState = DataRetrievalResultState.Error;
            }
        }

        /// <summary>
        /// Replaces any earlier state, Error included, so the last call wins.
        /// </summary>
        public void ConfigWillBeStale()
        {
            DataRetrievalResultState = DataRetrievalResultState.StaleConfig;
        }

        public override string ToString()
        {
            StringBuilder toString = new StringBuilder();

            toString.AppendLine($"State : {DataRetrievalResultState}");
            toString.AppendLine($"FieldCompanyConfig : {FieldCompanyConfig}");
            toString.AppendLine($"User : {UserInfo}");

            return toString.ToString();
        }
    }
}
