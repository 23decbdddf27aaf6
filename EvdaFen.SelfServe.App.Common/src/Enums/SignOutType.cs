/*
 * Whether sign-out was manual, automatic, or automatic because of a configuration error.
 */
namespace EvdaFen.SelfServe.App.Common.Enums
{
	public enum SignOutType
	{
		Manual,
		Auto,
        AutoErrorInConfig
	}
}
