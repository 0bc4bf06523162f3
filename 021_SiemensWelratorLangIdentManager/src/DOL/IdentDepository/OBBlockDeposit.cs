/*
 * Wraps an organization-block ident so that it can be handed out through an IdentDepository, and
 * adds the IOBBlock members on top of the operand members inherited from OperandDeposit. Each
 * property reads its value from the wrapped ident, reached by casting the inherited MyIdent to
 * IOBBlock. GetMemberDataView and GetBlockBL both start from GetBlock. One turns that core object
 * into a member data view through BlockInterfaceHelper, and the other turns it into an IECPL
 * object through IecplUtilities.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame; 
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Adapter;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Member;
using Siemens.Welrator.Lang.IdentManager.DOL.W;
using Siemens.Welrator.Lang.IdentManager.DOL.XRef;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.XRef;
using Siemens.Welrator.Lang.IdentManager.KLib.XIdentDepot;
using Siemens.Welrator.Lang.Symbols;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentDepository
{
    /// <summary>
    /// don't need to seal it just because it is the same as the other deposits. it can
    /// really deserve derivation
    /// </summary>
    class OBBlockDeposit : OperandDeposit, IOBBlock
    {
        /// <summary>
        /// The cast runs on every access and nothing is cached. If MyIdent is not an IOBBlock the
        /// cast yields null, and every member below would then throw NullReferenceException.
        /// </summary>
        private IOBBlock ObBlockIdent
        {
            get
            {
                return MyIdent as IOBBlock;
            }
        }

        /// <summary>
        /// Passing an IOBBlock where OperandDeposit expects an IOperand compiles only because
        /// IOBBlock is implicitly convertible to IOperand, so no cast is needed here.
        /// </summary>
        public OBBlockDeposit(IOBBlock realIdent, IdentDepository depository)
            : base(realIdent, depository)
        {
        }

        public int Number
        {
            get { return ObBlockIdent.Number; }
        }

        public DateTime StructureModified
        {
            get
            {
                return ObBlockIdent.StructureModified;
            }
        }

        public BlockClass BlockType
        {
            get { return ObBlockIdent.BlockType; }
        }

        /// <summary>
        /// The view is built from whatever core object GetBlock returns at call time, so it follows
        /// the wrapped ident rather than any state held in the deposit.
        /// </summary>
        public IMemberDataView GetMemberDataView()
        {
            return BlockInterfaceHelper.CreateDataView(GetBlock());
        }

        public ICoreObject GetBlock()
        {
            return ObBlockIdent.GetBlock();
        }

        /// <summary>
        /// This uses the same core object as GetMemberDataView and converts it to the block-logic
        /// representation.
        /// </summary>
        public IIECPLObject GetBlockBL()
        {
            return IecplUtilities.GetIECPLObject(GetBlock());
        }

        public Guid TypeGUID
        {
            get { return ObBlockIdent.TypeGUID; }
        }

        public Guid VersionGUID
        {
            get { return ObBlockIdent.VersionGUID; }
        }

        public DateTime ParameterModified
        {
            get
            {
                return ObBlockIdent.ParameterModified;
            }
        }

        public ushort SymbolInformationRequested
        {
            get
            {
                return ObBlockIdent.SymbolInformationRequested;
            }
        }

        public uint SymbolInformationPathRequested
        {
            get
            {
                return ObBlockIdent.SymbolInformationPathRequested;
            }
        }
    }
}
