/*
 * Runs an action on the UI thread: at once and synchronously when already on it, otherwise queued
 * through Xamarin.Forms to run later.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Services
{
    public class MainThreadService : IMainThreadService
    {
        public void RunOnMainThread(Action action)
        {
            if (MainThread.IsMainThread)
            {
                action();
                return;
            }

            Device.BeginInvokeOnMainThread(() => { action(); });
        }
    }
}
