/*
 * Adds pointer-specific handling to the base constant checks for literal constant identifiers.
 * During checks and adaptation, any-pointer constants are validated through
 * CheckAbsAnyPointerConstant, and aref constants take their state from a helper that is given the
 * MddService. On change events, literal-scoped pointer constants rebuild TempIdentState, publish
 * it to IdentState and notify the dispatcher only when it differs. GetConstDbAccNum gives the DB
 * number that keys the constant into a separate dictionary next to the symbolic one, so adding and
 * removing use the same key.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using IdentManagerDOL_Notification_Broker = Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using TypesDOLExternal_TypeSystem = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    
    [DebuggerDisplay("[LiteralConstant] {Display} value={AbsDispString} refId={RefId}  state={IdentState}")]
    internal class LiteralConstant : Constant, ILiteralConstantPrivate
    {

        internal LiteralConstant(TempConstantData tempConstantData)
            : base(tempConstantData)
        {
            IdentBl = IdentBusinessLogics.LiteralConstant;
        }
        
        internal override void CheckInternal(bool checkDeep = false)
        {
            base.CheckInternal(checkDeep);
            // Runs after the base check, so each case works on the TempIdentState the base left;
            // the aref case overwrites it by plain assignment, while the default case only clears
            // the any-pointer target flag.
            switch(this.Type.TypeClass)
            {
                // check if Anypointer is conform to its referenced lit constant
                case TypesDOLExternal_TypeSystem.TypeClass.dref_any:
                case TypesDOLExternal_TypeSystem.TypeClass.aref_any:
                    CheckAbsAnyPointerConstant();
                    break;
                case TypesDOLExternal_TypeSystem.TypeClass.aref:
                    // check if ARef.DB-Numbers are actually available
                    this.TempIdentState = IdentManagerInternalHelper.CheckARefConstant(this.ConstantValue, this.BaseIdentManagerPrivate.MddService);
                    break;
                default:
                    //Remove IsAbsOfAnyPointerTargetSet
                    this.TempIdentState &= ~IdentStates.IsAbsOfAnyPointerTargetSet;
                    break;
            }
        }

        internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
        {
            // Only dref_any and aref_any are re-checked during adaptation; VariableAnyPointer is
            // re-checked only in the event path below.
            if (TypesDOLExternal_TypeSystem.TypeClass.aref_any == this.Type.TypeClass || TypesDOLExternal_TypeSystem.TypeClass.dref_any == this.Type.TypeClass)
            {
                CheckAbsAnyPointerConstant();
            }
        }

        public override void AdaptTriggeredByEvent(IList<IdentManagerDOL_Notification_Broker.NotificationChangeTypes> changes,
                                    IIdentEventDispatcher myEventDispatcher)
        {
            base.AdaptTriggeredByEvent(changes, myEventDispatcher);
            if (this.Scope == OperandScope.Literal)
            {
                if (TypesDOLExternal_TypeSystem.TypeClass.aref_any == this.Type.TypeClass || TypesDOLExternal_TypeSystem.TypeClass.dref_any == this.Type.TypeClass ||
                    TypesDOLExternal_TypeSystem.TypeClass.VariableAnyPointer == this.Type.TypeClass)
                {
                    // Starts from a known state so the result depends only on this check.
                    this.TempIdentState = IdentStates.Invalid;
                    CheckAbsAnyPointerConstant();
                    // This is an equality test, so if the check set any other flag, InternallyOk
                    // is not added.
                    if (this.TempIdentState == IdentStates.Invalid)
                    {
                        this.TempIdentState |= IdentStates.InternallyOk;
                    }
                    // Notifications go out only on a real change; the two calls report the full
                    // change set and the extended change types separately.
                    if (this.IdentState != this.TempIdentState)
                    {
                        this.IdentState = this.TempIdentState;
                        myEventDispatcher.AddChangedIdent(this, NotificationType.Changed, IdentChangeTypes.All);
                        myEventDispatcher.AddChangedIdent(this, NotificationType.Changed, this.ExtendedChangeTypes);
                    }
                }
            }      
        }

        public override void AddToSymbolicDictionary(IIdentDictionaryFacadeIdent identDictionaryFacade)
        {
            base.AddToSymbolicDictionary(identDictionaryFacade);
            int dbNum = GetConstDbAccNum();
            // Types without a DB-carrying pointer yield 0, so only positive DB numbers are
            // registered.
            if (dbNum > 0)
            {
                identDictionaryFacade.AddToConstDbAccDictionary(dbNum, this);
            }
        }

        public override void RemoveFromSymbolicDictionary(IIdentDictionaryFacadeIdent identDictionaryFacade)
        {
            base.RemoveFromSymbolicDictionary(identDictionaryFacade);
            // Uses the same computation as on add, so the entry is found under its original key as
            // long as type and value have not changed.
            int dbNum = GetConstDbAccNum();
            if (dbNum > 0)
            {
                identDictionaryFacade.RemoveFromConstDbAccDictionary(dbNum, this);
            }
        }

        public override void Accept(IIdentVisitor tdv)
        {
            // Double dispatch: the visitor's literal-constant overload runs for this instance.
            tdv.Visit_LiteralConstant(this);
        }

        public int GetConstDbAccNum()
        {
            // aref_any and VariableAnyPointer read the DB number from the pointer inside the any
            // value, dref_any reads it from the pointer value directly, and aref or any other type
            // class gives 0.
            switch (this.Type.TypeClass)
            {
                case TypesDOLExternal_TypeSystem.TypeClass.aref_any:
                case TypesDOLExternal_TypeSystem.TypeClass.VariableAnyPointer:
                    return this.ConstantValue.AnyVal.pointer_val.DbNumber;
                case TypesDOLExternal_TypeSystem.TypeClass.dref_any:
                    return this.ConstantValue.PointerVal.DbNumber;
            }
            return 0;
        }
    }
}
