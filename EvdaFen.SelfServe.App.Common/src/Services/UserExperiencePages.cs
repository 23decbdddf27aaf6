namespace EvdaFen.SelfServe.App.Common.Services
{
    /// <summary>
    /// Which experience each journey leads to at the user's site; returns lead to the dynamic
    /// returns flow unless set otherwise.
    /// </summary>
    public class UserExperiencePages
    {
        public ExperiencePage ReturnsExperiencePage { get; set; } = ExperiencePage.DropOffMyReturn;
    }
}
