/*
 * Numbers the console functions; 5 to 8 and 10 are unused, so gaps in the values are expected.
 */
namespace EvdaFen.Enums
{
    public enum ConsoleFunction : int
    {
        BarcodeScanner = 1,
        TicketPrinter = 2,
        Screen = 3,
        Keypad = 4,
        RFIDTagReader = 9,
        Canopy = 11,
        InfraredPort = 12,
        CCTV = 13,
        Lighting = 14
    }
}
