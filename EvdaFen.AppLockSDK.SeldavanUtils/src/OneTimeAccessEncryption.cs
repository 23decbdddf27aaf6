/*
 * Builds a one-time access code by validating the parameters, joining them into one string,
 * hashing it with SHA-256 and keeping half the hex digest. Invalid input throws ArgumentException
 * listing the errors joined by dashes.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace EvdaFen.AppLockSDK.SeldavanUtils
{
    public static class OneTimeAccessEncryption
    {
        public static string GenerateHash(OneTimeAccessHashParams oneTimeAccessHashParams)
        {
            var validationResult = new OneTimeAccessHashParamsValidator().Validate(oneTimeAccessHashParams);
            if (validationResult.IsValid == false)
            {
                throw new ArgumentException(string.Join("-", validationResult.Errors));
            }

            // Prefix letters become their decimal codes, so prefix "ABC", job "240001" and lock 7
            // give "6566672400017".
            var valueToHash = oneTimeAccessHashParams.Prefix.Aggregate("", (result, character) => result + (int)character) + oneTimeAccessHashParams.JobCode + oneTimeAccessHashParams.LockId;

            var sha256 = new SHA256Managed();
            var hashString = string.Empty;
            hashString = sha256.ComputeHash(Encoding.UTF8.GetBytes(valueToHash)).Aggregate(hashString, (current, b) => current + b.ToString("x2"));
            // The 32 digest bytes give 64 hex characters, and this keeps the last 32.
            return hashString.Substring(32);
        }
    }
}
