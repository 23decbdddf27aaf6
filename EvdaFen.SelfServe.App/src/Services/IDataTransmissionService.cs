/*
 * Sends a submit-data instance by PUT or by POST and returns the HttpResponseMessage for the
 * caller to inspect.
 */
using System.Net.Http;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.Core;

namespace EvdaFen.SelfServe.App.Services
{
    public interface IDataTransmissionService
    {
        Task<HttpResponseMessage> PutData(BasicSubmitDataInstance commonSubmitDataInstance);
        Task<HttpResponseMessage> PostData(BasicSubmitDataInstance commonSubmitDataInstance);
    }
}
