using System;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Core;

namespace EvdaFen.SelfServe.App.Services
{
    /// <summary>
    /// Works out whether the user is signed in and loads the user and their company's
    /// configuration; each step is reported through the status callback.
    /// </summary>
    public interface IConfigRetrievalService
    {
        Task<ConfigRetrievalResult> RetrieveConfig(Action<string> reportStatus);
    }
}
