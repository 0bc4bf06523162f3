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
    }
}
