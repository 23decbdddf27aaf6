/*
 * Kinds of contract work on a site; adding and moving a column repeat installation, concrete base
 * and electrical steps, while removing one has no concrete step.
 */
namespace EvdaFen.Enums
{
	public enum ContractWorkType : int
	{
		Installation = 1,
		ConcreteBasedLayed = 2,
		Electrical = 3,
		AddColumnInstallation = 4,
		AddColumnConcreteBase = 5,
		AddColumnElectrical = 6,
		RemoveColumnInstallation = 7,
		RemoveColumnElectrical = 8,
		MoveSiteInstallation = 9,
		MoveSiteConcreteBase = 10,
		MoveSiteElectrical = 11, 
        DecommissionSiteDeinstallation = 12
	}
}
