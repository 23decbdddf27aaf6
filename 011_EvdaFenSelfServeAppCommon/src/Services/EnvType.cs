namespace EvdaFen.SelfServe.App.Common.Services
{
	public enum AppMode
	{
		PROD,
        DEV
	}

    public enum EnvType
    {
        PROD,
        CI,
        TESTING,
        QA,
        UAT,
        PREPROD,
        SS_API_MOCK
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
