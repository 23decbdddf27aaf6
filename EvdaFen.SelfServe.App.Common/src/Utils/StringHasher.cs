/*
 * Hashes a string with SHA-1 over its UTF-8 bytes and renders the 20-byte digest as 40 uppercase
 * hex characters.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace EvdaFen.SelfServe.App.Common.Utils
{
    public class StringHasher : IHashStrings
    {
        public string Hash(string inputString)
        {
            var sb = new StringBuilder();
            
            foreach (var b in GetHash(inputString))
                sb.Append(b.ToString("X2"));

            return sb.ToString();
        }

        static IEnumerable<byte> GetHash(string inputString)
        {
            var algorithm = SHA1.Create();
            return algorithm.ComputeHash(Encoding.UTF8.GetBytes(inputString));
        }
    }
}
