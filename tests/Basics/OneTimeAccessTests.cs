using System;
using EvdaFen.AppLockSDK.SeldavanUtils;
using Xunit;

namespace EvdaFen.Tests.Basics
{
    /// <summary>
    /// The one-time access hash and the checks on its inputs.
    /// </summary>
    public class OneTimeAccessTests
    {
        [Fact]
        public void Hash_IsSecondHalfOfSha256OverPrefixCodesJobAndLock()
        {
            // "ABC" becomes "656667"; SHA-256 of "656667241234561001", last 32 hex digits.
            var hash = OneTimeAccessEncryption.GenerateHash(new OneTimeAccessHashParams("ABC", "24123456", 1001));

            Assert.Equal("df4eeb8e0fe2c367f0219f69c121142c", hash);
        }

        [Theory]
        [InlineData("ab1", "24123456", 1001)]
        [InlineData("ABC", "24123", 1001)]
        [InlineData("ABC", "24123456", 0)]
        public void Validator_RefusesBadInput(string prefix, string jobCode, int lockId)
        {
            var input = new OneTimeAccessHashParams(prefix, jobCode, lockId);

            Assert.False(new OneTimeAccessHashParamsValidator().Validate(input).IsValid);
            // GenerateHash runs the same validation itself and throws ArgumentException, so
            // callers cannot hash bad input.
            Assert.Throws<ArgumentException>(() => OneTimeAccessEncryption.GenerateHash(input));
        }
    }
}
