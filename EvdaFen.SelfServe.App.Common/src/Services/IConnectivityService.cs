/*
 * Reports whether the device currently has a connection.
 */
namespace EvdaFen.SelfServe.App.Common.Services
{
	public interface IConnectivityService
	{
		bool IsConnected { get; }
	}
}
