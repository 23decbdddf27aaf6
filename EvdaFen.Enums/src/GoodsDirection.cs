namespace EvdaFen.Enums
{
    public enum GoodsDirection
    {
        // Represents goods going into the warehouse
        In,
        // Represents goods going out of the warehouse
        Out
    }
}
