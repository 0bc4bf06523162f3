using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// Access data from plc data type tags
    /// </summary>
    public interface IStructuredTagAccess : ISimpleAccessInternal
    {
        /// <summary>
        /// Identifies the data type.
        /// It is used to detect migrated accesses (<see cref="IMigratedAccess"/>)
        /// that need to be removed during <see cref="IWelratorBlocktechtype.DeleteMigratedTypedIdents()"/>
        /// 
        /// solution:  if the InterfaceModified of data type differs to the OriginalInterfaceModified of the TypeOperand
        /// </summary>
        [ReaderMode_ReadAllowed()]
        int TypeIdentRefID { get; }

        /// <summary>
        /// Typed access to the data type ident named by TypeIdentRefID.
        /// </summary>
        [ReaderMode_CallAllowed()]
        IDataTypeBlock GetDataTypeBlock();

        /// <summary>
        /// Obsolete with version 12.1 because BlockTechnology will be rewritten.
        /// Please use <see cref="GetDataTypeBL()"/> to go the coreObject-free way
        /// </summary>
        [ReaderMode_NoAllowed()]
        [Obsolete("Please use GetDataTypeBL to go the coreObject-free way")]  
        ICoreObject GetDataType();

        /// <summary>
        /// Note: Throws an ErrorException if the <see cref="GetDataTypeBlock()"/> has been deleted (has wrong refID) or
        /// was broken (e.g. can not be generated because of some validation errors).
        /// </summary>
        [ReaderMode_NoAllowed()]
        IIECPLObject GetDataTypeBL();
    }
}
