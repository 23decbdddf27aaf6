/*
 * Lists the return labels available to a given field company.
 */
namespace EvdaFen.SelfServe.Core
{
	public interface IReturnLabelQueryService
	{
		ReturnLabel[] GetAvailableReturnLabelsForFieldCompany(int fieldCompanyId);
	}
}
