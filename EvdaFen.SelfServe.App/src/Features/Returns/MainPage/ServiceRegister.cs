namespace EvdaFen.SelfServe.App.Features.Returns.MainPage
{
    /// <summary>
    /// Where the returns page reaches the app's bootstrapper.
    /// </summary>
    public static class ServiceRegister
    {
        public static AppBootstrapper AppBootstrapper { get; } = new AppBootstrapper();
    }
}
