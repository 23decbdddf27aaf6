/*
 * Contract for objects that carry a settable date stamp and a string version, as the validator
 * expects.
 */
using System;

namespace EvdaFen.SelfServe.App.ObjectPersistence
{
    public interface IVersionedAndDateStampedObject
    {
        DateTime DateStamp { get; set; }

        string Version { get; set; }
    }
}
