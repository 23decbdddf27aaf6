/*
 * Generic search returning T items for criteria derived from LookupCriteria; TCrit is
 * contravariant.
 */
using System.Collections.Generic;

namespace EvdaFen.SelfServe.Core
{
	public interface ILookupService<T, in TCrit> where TCrit : LookupCriteria
	{
		IList<T> GetByCriteria(TCrit lookupCriteria);
	}
}
