namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus
{
    /// <summary>
    /// The mc7plus sacprovider, as its users call it.
    /// </summary>
    public interface IMC7plusSACProvider
    {
        /// <summary>The code address of the instruction being written.</summary>
        uint GetCurrentSAC();
    }
}
