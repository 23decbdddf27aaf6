/*
 * Pairs a lock step with an elapsed time in milliseconds.
 */
using EvdaFen.Konnect.Core.Lock.Locks;
using System;

namespace EvdaFen.Konnect.Core.Lock
{
    public class DoorOpenStep
    {
        public LockStep LockStep { get; private set; }

        /// <summary>
        ///  ms
        /// </summary>
        public int ElapsedTime { get; private set; }

        public DoorOpenStep(LockStep lockStep, long elapsedTime)
        {
            LockStep = lockStep;
            // Convert.ToInt32 throws OverflowException for values outside the int range.
            ElapsedTime = Convert.ToInt32(elapsedTime);
        }
    }
}
