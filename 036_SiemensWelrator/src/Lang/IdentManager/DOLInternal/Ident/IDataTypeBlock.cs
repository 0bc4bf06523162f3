using System;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// Represents a UDT identifier
    /// </summary>
    public interface IDataTypeBlock : ITypeOperand
    {
        /// <summary>
        /// Returns the last change time of the parts belonging to the UDT's version independent interface.
        /// </summary>
        [ReaderMode_ReadAllowed()]
        DateTime InterfaceModified { get; }
    }
}
