/*
 * Hashes an input string into a string; the algorithm is left to implementations.
 */
namespace EvdaFen.SelfServe.App.Common.Utils
{
    public interface IHashStrings
    {
        string Hash(string inputString);
    }
}
