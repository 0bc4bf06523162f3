namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.MC7plus
{
    using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

    /// <summary>
    /// Verifies encoded code; nothing calls it for more than its creation.
    /// </summary>
    internal class CsiVerifierImpl : ICsiVerifier
    {
    }
}
