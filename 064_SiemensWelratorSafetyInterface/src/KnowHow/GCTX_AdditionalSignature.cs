namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    /// <summary>
    /// Undefined is zero, so a default-initialized entry is neither First nor Last.
    /// </summary>
    public enum GCTX_AdditionalSignature
    {
        Undefined = 0,
        First = 1,
        Last = 2
    }
}
