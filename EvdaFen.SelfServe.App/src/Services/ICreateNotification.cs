/*
 * Creates a notification from a title and a body text.
 */
namespace EvdaFen.SelfServe.App.Services
{
    public interface ICreateNotification
    {
        void CreateNotification(string title, string text);
    }
}
