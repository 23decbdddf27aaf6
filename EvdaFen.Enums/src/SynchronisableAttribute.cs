/*
 * Marks an enum declaration, at most once, with an optional TableName set through a named
 * argument.
 */
using System;

namespace EvdaFen.Enums
{
    [AttributeUsage(AttributeTargets.Enum, AllowMultiple = false, Inherited = false)]
    public class SynchronisableAttribute : Attribute
    {
        public string TableName { get; set; }
        public SynchronisableAttribute()
            : base()
        {
        }
    }
}
