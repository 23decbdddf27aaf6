/*
 * Carries a single access-granted flag and prints it as text.
 */
namespace EvdaFen.SelfServe.Core
{
	public class DynamicAccessConfiguration
	{
		public bool AccessGranted { get; set; }

		public override string ToString()
		{
			return string.Format("DynamicAccessConfiguration - AccessGranted : {0}", AccessGranted);
		}
	}
}
