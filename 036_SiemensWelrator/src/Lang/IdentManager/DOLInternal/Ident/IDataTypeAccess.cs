using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;

using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// Represents a UDT access
    /// </summary>
    public interface IDataTypeAccess : IBlockAccess
    {
        /// <summary>
        /// Returns the IDataTypeBlock instance for this DataType identifier.
        /// </summary>
        /// <returns>The referenced instance.</returns>
        [ReaderMode_CallAllowed()]
        IDataTypeBlock GetDataTypeBlock();
    }
}
