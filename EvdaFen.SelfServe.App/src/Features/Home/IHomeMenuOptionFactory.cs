namespace EvdaFen.SelfServe.App.Features.Home
{
    /// <summary>
    /// Builds the home page menu.
    /// </summary>
    public interface IHomeMenuOptionFactory : IMenuOptionFactory
    {
    }
}
