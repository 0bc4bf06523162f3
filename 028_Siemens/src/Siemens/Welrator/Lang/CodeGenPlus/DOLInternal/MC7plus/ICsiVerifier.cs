namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus
{
    /// <summary>
    /// Verifies encoded code.
    /// </summary>
    public interface ICsiVerifier
    {
    }
}
