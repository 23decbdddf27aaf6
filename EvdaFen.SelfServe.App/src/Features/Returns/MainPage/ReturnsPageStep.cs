using System;

namespace EvdaFen.SelfServe.App.Features.Returns.MainPage
{
    /// <summary>
    /// One step of the returns page as the director shows it: when it applies, how far along the
    /// return is, and its header.
    /// </summary>
    public class ReturnsPageStep
    {
        public Func<bool> Applies { get; set; }
        public double Progress { get; set; }
        public string Header { get; set; }
    }
}
