namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    /// <summary>
    /// Undefined is zero, so a default-initialized entry is neither First nor Last.
    /// </summary>
    public enum GCTX_AdditionalSignature
    {
        Undefined = 0,
        First = 1,
        Last = 2,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        VirtualInOutInput = 3,
        VirtualInOutOutput = 4,
    }
}
