/*
 * Describes a payload to submit to an endpoint. The base type pairs an object with a URI. One
 * subclass narrows the payload to an already-serialised string. The common variant adds
 * user-facing texts and callbacks for clearing, success and failure.
 */
using System;
using System.Text;

namespace EvdaFen.SelfServe.App.Common.Core
{
    public class BasicSubmitDataInstance
    {
        public object Instance { get; set; }

        public Uri Endpoint { get; set; }
        public override string ToString()
        {
            var builder = new StringBuilder();
            // Only the host is printed, not the path or query. A null Endpoint throws here, and a
            // relative URI throws on AbsoluteUri.
            builder.AppendLine("Endpoint.Host : " + new Uri(Endpoint.AbsoluteUri).Host);
            builder.AppendLine($"Instance : {Instance}");

            return builder.ToString();
        }
    }
    public class PreSerialisedSubmitDataInstance : BasicSubmitDataInstance
    {
        /// <summary>
        /// `new` hides the base Instance rather than overriding it. Code holding a
        /// BasicSubmitDataInstance reference reads the base object property, and ToString prints
        /// that base value, not this string.
        /// </summary>
        public new string Instance { get; set; }
    }

    public class CommonSubmitDataInstance : BasicSubmitDataInstance
    {
        /// <summary>
        /// The constructor sets every property; the two callbacks are get-only, so they can be set
        /// only here.
        /// </summary>
        public CommonSubmitDataInstance(Uri endpoint, Action clearAction, object instance, string successMessage, string failureMessage, string prompt, string title, Action onSuccessfulSubmit, Action onFaiedSubmit)
        {
            ClearInstance = clearAction;
            Endpoint = endpoint;
            SuccessMessage = successMessage;
            FailureMessage = failureMessage;
            Prompt = prompt;
            Instance = instance;
            Title = title;
            OnSuccessfulSubmit = onSuccessfulSubmit;
            OnFaiedSubmit = onFaiedSubmit;
        }

        public Action ClearInstance { get; set; }
        public string SuccessMessage { get; set; }
        public string FailureMessage { get; set; }
        public string Prompt { get; set; }
        public string Title { get; set; }

        public Action OnSuccessfulSubmit { get; }
        public Action OnFaiedSubmit { get; }
    }
}
