namespace Siemens.Welrator.PlcLanguages.TisServer
{
    using System;

    /// <summary>
    /// The state flags of a tis value. DebugValue.JobFlags reads them as DebugValueJobFlags, so the flags both
    /// know stand at the same bits (Set as Valid, Changed, BufferConsistence as Ok, AccessError as Access,
    /// AreaError as Range); the others use bits that DebugValueJobFlags leaves free.
    /// </summary>
    [Flags]
    public enum TisValueFlags
    {
        Set = 1 << 0,
        Changed = 1 << 1,
        Codeaddress = 1 << 3,
        TypeError = 1 << 4,
        AddressError = 1 << 5,
        BufferConsistence = 1 << 8,
        AccessError = 1 << 11,
        AreaError = 1 << 12,
    }
}
