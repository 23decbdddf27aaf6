/*
 * Answers three questions about a FifoLifoOption: OptionalFifo counts as FIFO and as optional,
 * only Lifo counts as LIFO, and any value other than Fifo, OptionalFifo or Lifo gives false for
 * all three.
 */
namespace EvdaFen.Enums
{
    public static class FifoLifoOptionExtensions
    {
        public static bool IsFifo(this FifoLifoOption fifoLifoOption)
        {
            return fifoLifoOption == FifoLifoOption.Fifo ||
                   fifoLifoOption == FifoLifoOption.OptionalFifo;
        }

        public static bool IsLifo(this FifoLifoOption fifoLifoOption)
        {
            return fifoLifoOption == FifoLifoOption.Lifo;
        }

        public static bool IsOptional(this FifoLifoOption fifoLifoOption)
        {
            return fifoLifoOption == FifoLifoOption.OptionalFifo;
        }
    }
}
