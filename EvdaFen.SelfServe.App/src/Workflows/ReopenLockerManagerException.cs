/*
 * Defines an exception that carries only a message, which the constructor passes unchanged to the
 * base Exception.
 */
using System;

namespace EvdaFen.SelfServe.App.Workflows
{
    public class ReopenLockerManagerException : Exception
    {
        public ReopenLockerManagerException(string message) : base(message)
        {
        }
    }
}
