using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus
{
    /// <summary>
    /// Encodes data addresses of MC7plus operands.
    /// </summary>
    public interface IMC7plusDataAddressEncoder
    {
        /// <summary>
        /// An encoder for the timer or counter area.
        /// </summary>
        IMC7plusDataAddressEncoder AsTis(Area area);
    }
}
