/*
 * Wraps a structured-tag-access ident and extends SimpleAccessDeposit with lookups of the tag's
 * data type. TypeIdentRefID is read from the wrapped ident, and GetDataTypeBlock uses it as a
 * guard. When the ID is zero, GetDataTypeBlock returns null without asking the wrapped ident, and
 * any other value, negative values included, is forwarded. GetDataType and GetDataTypeBL have no
 * such guard and always forward.
 */
using Siemens.Automation.DomainServices; 
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.W;
using Siemens.Welrator.Lang.IdentManager.DOL.W.Compare;
using Siemens.Welrator.Lang.IdentManager.DOL.XRef;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.XRef;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.KBase.W;
using Siemens.Welrator.Lang.IdentManager.KLib.W;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;


namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentDepository
{
    /// <summary>
    /// don't need to seal it just because it is the same as the other deposits. it can
    /// really deserve derivation
    /// </summary>
    class StructuredTagAccessDeposit : SimpleAccessDeposit, IStructuredTagAccess
    {
        IStructuredTagAccess MyStructuredTagAccess
        {
            get {return this.MyIdent as IStructuredTagAccess;}
        }

        public StructuredTagAccessDeposit(IStructuredTagAccess realIdent, IdentDepository depository)
            : base((ISimpleAccess)realIdent, depository)
        {
        }

        public int TypeIdentRefID
        {
            get { return MyStructuredTagAccess.TypeIdentRefID; }
        }
        public IDataTypeBlock GetDataTypeBlock()
        {
            // For example, with TypeIdentRefID 0 the caller gets null and the wrapped
            // GetDataTypeBlock is never called, while with 5 the wrapped result is returned as is.
            if (this.TypeIdentRefID != 0)
            {
                return MyStructuredTagAccess.GetDataTypeBlock();
            }
            else
            {
                return null;   
            }
        }
        /// <summary>
        /// Unlike GetDataTypeBlock, this ignores TypeIdentRefID, so a zero ID still reaches the
        /// wrapped ident.
        /// </summary>
        public ICoreObject GetDataType()
        {
            return MyStructuredTagAccess.GetDataType();
        }
        public IIECPLObject GetDataTypeBL()
        {
            return MyStructuredTagAccess.GetDataTypeBL();
        }
    }
}
