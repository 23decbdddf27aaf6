using EvdaFen.Konnect.Testing;

namespace Simulator
{
    public static class TestBleAdapterExtensions
    {
        /// <summary>
        /// The adapter's locks as TestBleAdapterHelper describes them, called on the adapter.
        /// </summary>
        public static string TestLocksToString(this TestBleAdapter testBleAdapter)
        {
            return TestBleAdapterHelper.TestLocksToString(testBleAdapter);
        }
    }
}
