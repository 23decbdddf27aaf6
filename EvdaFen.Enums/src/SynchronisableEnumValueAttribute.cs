/*
 * Tags a field, such as an enum member, once with an optional code, description and external id.
 */
using System;

namespace EvdaFen.Enums
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class SynchronisableEnumValueAttribute : Attribute
	{
		public string Code { get; set; }
		public string Description { get; set; }
		public string ExternalId { get; set; }
    }
}
