/*
 * Communication link types and target environments for QReader. Environment's Custom value is 100,
 * set apart from the consecutive values 0 to 3.
 */
using System;

namespace EvdaFen.Konnect.Core.QReader
{
    public enum CommsType
    {
        None = 0,
        Gprs = 1,
        Wifi = 2,
        LTE_M_EUROPE = 3,
        LTE_M_US = 4
    }

    /// <summary>
    /// Within this namespace, the name Environment resolves to this enum rather than
    /// System.Environment, despite the using System directive.
    /// </summary>
    public enum Environment
    {
        Prod = 0,
        QBranch = 1,
        CI = 2,
        Testing = 3,
        Custom = 100
    }
}
