namespace Siemens.Welrator.Lang.BlockInterface
{
    /// <summary>
    /// Only Success means the RID change was accepted; the others give the reason it was refused.
    /// </summary>
    internal enum RidChangeResult
    {
        Success,
        RIdDiffers,
        StructRidBlockNumberError,
        StructRidSlotError,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Ok = 4,
    }
}
