namespace EvdaFen.Enums
{
    /// <summary>
    /// None is minus one, and zero matches no member. Values two and three keep their own comments,
    /// and these numbers must stay stable once they are stored.
    /// </summary>
    public enum LockerSubType
    {
        None = -1,
        NewStock = 1,
        // ReSN Category 6
        ExWaterlooStock = 2,
        // ReSN Category 7
        ExWillieStock = 3,
        LockBoxTesaMk7 = 4,
        LockBoxVirtualExchange = 5,
        // Camlock
        LockBoxCamlockExternal = 6,
        LockBoxMixedTesaCamlockExternal = 7,
        LockBoxSubcontractorsSky = 8,
        LockBoxDeepfieldDelivery = 9,
        LockBoxPipSky = 10,
        LockBoxHaysDx = 11,
        //Camlock internal locker but treated separately
        LockBoxCamlockInternal = 12,
        LockBoxTesaMk6 = 13,
        //FSL Camlock lockboxes
        LockBoxCamlockFsl = 14,
        //FSL Tesa Lockboxes
        LockboxTesaFsl = 15,
        //FSL IBox
        IboxFsl = 16,
        //For virtual 'empty' doors.
        Switch = 17,
    } // LockerDoorSubType
}
