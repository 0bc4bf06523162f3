using Siemens.Welrator.Lang.SwTarget.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{   
    /// <summary>
    /// Gives access to TIA-internal values
    /// </summary>
    public interface ITypeDataInternal : ITypeData
    {
        /// <summary>
        /// If "Seg.Addr.Offs" is a named value type, then "Addr" must be provided here. Should be an <see cref="ITypeData"/> object.
        /// 
        /// May return null as this value is only considered internal.
        /// </summary>
        /// <returns></returns>
        ITypeData TryGetNamedValueTypeBaseTypeData();
    }
}
