/*
 * Turns an id into a file path.
 */
namespace EvdaFen.SelfServe.App.Common.Services
{
    public interface IFilePathGenerator
    {
        string Generate(string id);
    }
}
