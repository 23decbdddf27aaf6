/*
 * Bootloading progress states: entering, flash size, programming and verifying rows, sending data,
 * and checksum verification. With no access modifier, the enum is visible only within its
 * assembly.
 */
namespace EvdaFen.Konnect.Core.Lock.Locks.Commands.Bootloader
{
    enum BootLoadingState
    {
        None,
        Bootload_Entering,
        Bootload_GettingFlashSize,
        Bootload_ProgramRow,
        Bootload_VerifyingRow,
        Bootload_SendingData,
        Bootload_VerifyingChecksum
    }
}
