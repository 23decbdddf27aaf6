namespace EvdaFen.SelfServe.App.Common.Services
{
	/// <summary>
	/// Production is the release build's mode. Demo runs against the local mock API and the lock
	/// simulator.
	/// </summary>
	public enum AppMode
	{
		Production,
        Development,
        Demo
	}

    /// <summary>
    /// Production is the live environment. SsApiMock is the local mock API that the app starts in
    /// Demo mode.
    /// </summary>
    public enum EnvType
    {
        Production,
        Ci,
        Testing,
        Qa,
        Uat,
        PreProd,
        SsApiMock
    }

    /// <summary>
    /// ConfigHasChanged stays true until ClearConfigChangedFlag is called.
    /// </summary>
    public interface IAppModeService
    {
        AppMode GetMode();
   
        EnvType GetEnvironment();

        void SetMode(AppMode appMode);

        void SetEnvironment(EnvType newEnv);

        void ClearConfigChangedFlag();

        bool ConfigHasChanged();
    }
}
