using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.ValueFormatting
{
    /// <summary>
    /// Provides the symbols for concrete memory areas. 
    /// </summary>
    [PublicUse]
    public interface ISymbolProvider
    {
        /// <summary>
        /// Query the data block and get a symbolic description of the memory address
        /// </summary>
        /// <param name="referenceType">The reference type allows to select the correct object type</param>
        /// <param name="dbNumber">The db number</param>
        /// <param name="area">The memory area within the DB</param>
        /// <param name="absoluteOffset">The absolute offset inside the object (name of the local idents is replaced several times)</param>
        /// <param name="bitSize">The size of the searched object</param>
        /// <returns>Extended local ident or (name of the local idents is replaced several times)+length operator</returns>
        string GetSymbolFromDataBlock(ISplType referenceType, uint dbNumber, Area area, uint absoluteOffset, uint bitSize);
    }
}
