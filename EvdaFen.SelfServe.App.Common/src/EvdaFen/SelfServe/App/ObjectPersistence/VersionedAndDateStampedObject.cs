/*
 * Wraps a stored value with the app version and the time it was saved, the two fields the
 * validator checks.
 */
using System;
using EvdaFen.SelfServe.App.Common.ObjectPersistence;

namespace EvdaFen.SelfServe.App.ObjectPersistence
{
    public class VersionedAndDateStampedObject<T> : IVersionedAndDateStampedObject
    {
        public T UnderlyingObject { get; set; }
        public DateTime DateStamp { get; set; }
        public string Version { get; set; }
    }
}
