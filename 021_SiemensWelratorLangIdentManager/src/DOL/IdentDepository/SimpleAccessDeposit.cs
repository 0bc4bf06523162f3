/*
 * Wraps a simple-access ident and extends SimaticStorageDeposit with range, modification time,
 * access modifier and classic ANY-pointer members, each read from the wrapped ident. TagRef and
 * TagBL do not consult it and always return null. SetOperandTypeOfTempIdent is the one call that
 * changes state. It reaches the wrapped ident through a cast to ISimpleAccessInternal, so that
 * object must implement that interface as well.
 */
using System;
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
    class SimpleAccessDeposit : SimaticStorageDeposit, ISimpleAccessInternal
    {
        ISimpleAccess MySimpleAccess
        {
            get { return this.MyIdent as ISimpleAccess;}
        }

        /// <summary>
        /// The explicit cast to ISimaticStorage is checked at run time and throws
        /// InvalidCastException if the object does not implement it.
        /// </summary>
        public SimpleAccessDeposit(ISimpleAccess realIdent, IdentDepository depository)
            : base((ISimaticStorage)realIdent, depository)
        {
        }
        public OperandRange Range{ get { return MySimpleAccess.Range; } }
        public DateTime ModificationTime{ get { return MySimpleAccess.ModificationTime; } }
        public SimpleAccessModifier SimAccModifier{ get { return MySimpleAccess.SimAccModifier; } }
        /// <summary>
        /// Both tag members return null whatever the wrapped ident holds, so callers must handle a
        /// missing tag.
        /// </summary>
        public ICoreObject TagRef{ get { return null; } }
        public IBLTag TagBL{ get { return null; } }
        public S7Any GetClassicAnyPointer()
        {
            return MySimpleAccess.GetClassicAnyPointer();
        }
        /// <summary>
        /// The new type is applied to the wrapped ident and not to the deposit. The cast throws
        /// InvalidCastException if that ident does not implement ISimpleAccessInternal.
        /// </summary>
        public void SetOperandTypeOfTempIdent(ISplSwType newType)
        {
            ((ISimpleAccessInternal)MySimpleAccess).SetOperandTypeOfTempIdent(newType);
        }
    }
}
