namespace EvdaFen.SelfServe.App.Common.Services
{
    /// <summary>
    /// How the app behaves at the user's site: the experience each journey leads to.
    /// </summary>
    public class SiteConfiguration
    {
        public UserExperiencePages UserExperiencePages { get; set; } = new UserExperiencePages();
    }
}
