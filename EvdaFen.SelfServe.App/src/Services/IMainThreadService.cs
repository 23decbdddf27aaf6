/*
 * Runs a given action on the main thread.
 */
using System;

namespace EvdaFen.SelfServe.App.Services
{
    public interface IMainThreadService
    {
        void RunOnMainThread(Action action);
    }
}
