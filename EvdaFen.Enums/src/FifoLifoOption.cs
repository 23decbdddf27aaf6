using System;

namespace EvdaFen.Enums
{
    //This very confusingly has a different name for the same thing on the warehouse / field company model
    /// <summary>
    /// Enum fot the FifoOption field on the Sku table. The values never change.
    /// </summary>
    public enum FifoLifoOption
    {
        /// <summary>
        /// The values match those stored in the Sku table, so each must keep its number.
        /// </summary>
        Fifo = 0,
        Lifo = 1,
        OptionalFifo = 2
    }
}
