/*
 * Exception type that carries only a message string.
 */
using System;

namespace EvdaFen.SelfServe.App.Workflows.DynamicReturns
{
    public class DynamicReturnsManagerException : Exception
    {
        public DynamicReturnsManagerException(string message) : base(message)
        {
        }
    }
}
