using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    public partial class PlusExpandBase
    {
        /// <summary>
        /// Construct new Z-versions of IEC timers and of counter operations
        /// </summary>
        /// <param name="oldQStatement">Original Q-statement</param>
        /// <returns>new statement, or null if no Z-version is needed</returns>
        protected IPlusStatement CheckAndCreateIECTIMER_Specials(IPlusStatement oldQStatement)
        {
            if (oldQStatement == null)
            {
                throw new ArgumentNullException("oldQStatement");
            }

            IPlusStatement result = null;
            PlusOperator operatorName = PlusOperator.Undef;

            switch (oldQStatement.Operation)
            {
                case PlusOperator.IEC_S_TIMER:
                    operatorName = PlusOperator.IEC_Z_TIMER;
                    break;
                case PlusOperator.IEC_SD_TIMER:
                    operatorName = PlusOperator.IEC_Zd_TIMER;
                    break;
                case PlusOperator.IEC_SE_TIMER:
                    operatorName = PlusOperator.IEC_Ze_TIMER;
                    break;
                case PlusOperator.IEC_SEF_TIMER:
                    operatorName = PlusOperator.IEC_Zef_TIMER;
                    break;
                case PlusOperator.IEC_SF_TIMER:
                    operatorName = PlusOperator.IEC_Zf_TIMER;
                    break;
                case PlusOperator.IEC_SP_TIMER:
                    operatorName = PlusOperator.IEC_Zp_TIMER;
                    break;
                case PlusOperator.IEC_SS_TIMER:
                    operatorName = PlusOperator.IEC_Zs_TIMER;
                    break;
                case PlusOperator.IEC_SR_TIMER:
                    operatorName = PlusOperator.IEC_Zr_TIMER;
                    break;
                case PlusOperator.S_CUD:
                case PlusOperator.S_CU:
                case PlusOperator.S_SCUD:
                case PlusOperator.S_SCU:
                case PlusOperator.S_CDA:
                case PlusOperator.S_CDB:
                case PlusOperator.S_SCDA:
                case PlusOperator.S_SCDB:
                    operatorName = PlusOperator.S_CD;
                    break;
                case PlusOperator.R_CUD:
                case PlusOperator.R_CU:
                case PlusOperator.R_SCUD:
                case PlusOperator.R_SCU:
                case PlusOperator.R_CDA:
                case PlusOperator.R_CDB:
                case PlusOperator.R_SCDA:
                case PlusOperator.R_SCDB:
                    operatorName = PlusOperator.R_CD;
                    break;
            }

            if (operatorName != PlusOperator.Undef)
            {
                // Counter statements hold the counter in operand 1; the IEC timer statements
                // handle it in operand 0.
                int counterOperandNumber = 0;
                if (operatorName == PlusOperator.R_CD || operatorName == PlusOperator.S_CD)
                {
                    counterOperandNumber = 1;
                }
                else
                {
                    counterOperandNumber = 0;
                }

                // Only a null entry at that index is rejected here. An index past the end of
                // Operands throws from the indexer instead.
                if (oldQStatement.Operands[counterOperandNumber] == null)
                {
                    throw new PlusExpandException("Src can not be null");
                }

                IIdent src = oldQStatement.Operands[counterOperandNumber].Operand;
                // A Z or CD variant is produced only when the operand storage was created for an
                // IECTIMER_Specials parent. In every other case, result stays null and the
                // statement is left unchanged.
                if (src is ISimaticStorage && (src as ISimaticStorage).ParentSpecificStatement == ParentSpecificStatement.IECTIMER_Specials)
                {
                    result = NewPlusStatement(operatorName);
                    PlusExpandUtilities.CopyFlagsAndCondition(result, oldQStatement);
                    // Counter variants S_CD and R_CD keep the types that CopyFlagsAndCondition
                    // set; only the timer Z-variants get a type replaced.
                    if (operatorName != PlusOperator.S_CD && operatorName != PlusOperator.R_CD) //own Special-types
                    {
                        //Z-variant: we have to take care of new type as well 
                        result.Types = new [] {(src as ISimaticStorage).ParentOperandType == TypeClass.S5TIME? TypeClass.UnsignedInt : TypeClass.BCDNumber}; //we lose information here!!!
                    }
                    
                }
            }
            return result;
        }

        /// <summary>
        /// Creates a native pointer indirect ident for a simpleAccess.
        /// </summary>
        /// <param name="simpleAccess">simpleAccess to work with for pointer indirect access idents</param>
        /// <returns>the native ident with proper options for pointer indirect access or the operand
        /// from simpleAccess if it is already a native pointer</returns>
        protected IIdent NewNativePointerIndirectForSimple(ActualAccessInfo simpleAccess)
        {
            if (simpleAccess == null)
            {
                throw new ArgumentNullException("simpleAccess");
            }
            // Accepts either a simple access or an interface access in the InOut section.
            // Everything else, including a null Operand, is rejected, despite what the message
            // says.
            if (!(simpleAccess.Operand is ISimpleAccess) && !(simpleAccess.Operand is IInterfaceAccess && (simpleAccess.Operand as ISimaticStorage).Section == Section.InOut))
            {
                throw new PlusExpandException("simpleAccess can not be null.");
            }
            IIdent tempParent = null;

            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess ia;
            if (simpleAccess.Operand is IInterfaceAccess)
            {
                ia = (simpleAccess.Operand as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess);
                // A string-char interface access is replaced by its temporary parent ident, which
                // is registered for release. Any other interface access is returned unchanged.
                if (ia.IsStringChar)
                {
                    tempParent = IdentManager.IdentFactory.GetTempParentIdent(ia);
                    this.AddIdentToReleaseList(tempParent, false);
                    return tempParent;
                }
                else
                {
                    return simpleAccess.Operand;
                }
            }

            // DB and DI ranges are turned into a block-pointer-indirect access. The pointer is the
            // number of the DB1 or DB2 block, and the offset is the constant access offset, for
            // example a DBAny access at offset 12 through block DB1. Other ranges return the
            // operand unchanged.
            switch (((ISimpleAccess)simpleAccess.Operand).Range)
            {
                case OperandRange.DBAny:
                    // Both casts to int happen before the negative checks in
                    // NewBlockPtrIndirectConstOffset, so values that come out negative after the
                    // cast are rejected there.
                    return this.NewBlockPtrIndirectConstOffset
                        ((int)this.NewBlockDB1().Number, simpleAccess.GetOffset(), false, false, false);
                case OperandRange.DIAny:
                    return this.NewBlockPtrIndirectConstOffset
                        ((int)this.NewBlockDB2().Number, simpleAccess.GetOffset(), false, false, false);
            }
            return simpleAccess.Operand;
        }

        /// <summary>
        /// Creates a native pointer ident. If ptrScope is unknown or a different one a blank native pointer 
        /// will be created, If ptrScope is CallPtr the specific call pointer will be created. For BlockPtr 
        /// and CallInstPtr see NewBlockPointer() and NewCallPointer().
        /// </summary>
        /// <param name="ptrScope">scope of native pointer</param>
        /// <param name="number">the pointer number, e.g. PA2 = 2</param>
        /// <returns>the native pointer</returns>
        protected INativeIdent NewNativePointer(OperandScope ptrScope, int number)
        {
            INativeIdent nativeIdent =
                this.IdentManager.IdentFactory.CreateNativeIdent(Location.Pointer, ptrScope, number);
            if (nativeIdent == null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            // Pointers created here go on the release list, whereas block and call pointers from
            // NewBlockPointer or NewCallPointer do not.
            this.AddIdentToReleaseList(nativeIdent, false);
            return nativeIdent;
        }

        /// <summary>
        /// Creates a native block slot ident with the given range and number.
        /// The scope is a block slot, all other properties remain blank. 
        /// </summary>
        /// <param name="range">range of native ident, range must be CPU-SW visible</param>
        /// <param name="number">the slot number</param>
        /// <returns>the native block slot ident</returns>
        protected INativeIdent NewBlockSlot(Location range, int number)
        {
            if (number < 0)
            {
                throw new PlusExpandException("Number not valid for native location.");
            }
            // Pointer locations must be requested through the pointer helpers. None is never a
            // valid slot range.
            if (range == Location.None || range == Location.Pointer)
            {
                throw new PlusExpandException("Range not allowed" + range.ToString());
            }
            INativeIdent native = IdentInfo.GetBlockSlot(IdentManager, range, number);
            if (native == null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            return native;
        }

        /// <summary>
        /// Creates a native call slot ident with the given range and number.
        /// The scope is a call slot, all other properties remain blank. 
        /// </summary>
        /// <param name="range">range of native ident, range must be CPU-SW visible (exception is Imm)</param>
        /// <param name="number">the slot number</param>
        /// <returns>the native call slot ident</returns>
        protected INativeIdent NewCallSlot(Location range, int number)
        {
            if (number < 0)
            {
                throw new PlusExpandException("Number not valid for native location.");
            }
            if (range == Location.None || range == Location.Pointer)
            {
                throw new PlusExpandException("Range not allowed" + range.ToString());
            }
            INativeIdent native = IdentInfo.GetCallSlot(IdentManager, range, number);
            if (native == null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            return native;
        }

        /// <summary>
        /// Creates a native pointer ident for the specific block pointer. The pointer 
        /// is blank except the scope and number fields.
        /// </summary>
        /// <param name="number">number of block pointer</param>
        /// <returns>the block native pointer</returns>
        protected INativeIdent NewBlockPointer(int number)
        {
            if (number < 0)
            {
                throw new PlusExpandException("Number not valid for native location.");
            }
            INativeIdent native = IdentInfo.GetBlockPtr(IdentManager, number);
            if (native == null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            return native;
        }

        /// <summary>
        /// Creates a native pointer ident for the specific call pointer. The pointer 
        /// is blank except the scope and number fields.
        /// </summary>
        /// <param name="number">number of call pointer</param>
        /// <returns>the call native pointer</returns>
        protected INativeIdent NewCallPointer(int number)
        {
            if (number < 0)
            {
                throw new PlusExpandException("Number not valid for native pointer.");
            }
            INativeIdent native = IdentInfo.GetCallPtr(IdentManager, number);
            if (native == null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            return native;
        }

        /// <summary>
        /// Creates a native RLO register ident with type bool.
        /// </summary>
        /// <returns>the RLO register bool</returns>
        protected IIdent NewRLO()
        {
            IIdent rloRegister = IdentManager.IdentFactory.CreateNativeRegister(RegisterName.Status0,
                TypeClass.Bool);
            if (rloRegister == null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            return rloRegister;
        }

        /// <summary>
        /// Creates a native AR1 slot ident. This bust be globally allways of type INT.
        /// </summary>
        /// <returns>the native AR1 slot ident</returns>
        protected INativeIdent NewAR1()
        {
            // AR1 is fixed to global Area slot 0 and AR2 to slot 1, so these two slot numbers must
            // not be used for anything else.
            INativeIdent native = IdentInfo.GetGlobalSlot(IdentManager, Location.Area, 0);
            if (native == null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            return native;
        }

        /// <summary>
        /// Creates a native AR2 slot ident. This bust be globally allways of type INT.
        /// </summary>
        /// <returns>the native AR2 slot ident</returns>
        protected INativeIdent NewAR2()
        {
            INativeIdent native = IdentInfo.GetGlobalSlot(IdentManager, Location.Area, 1);
            if (native == null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            return native;
        }

        /// <summary>
        /// Returns the local slot used for AR1 range access. The slot must have been set before.
        /// </summary>
        /// <returns>the native local slot ident</returns>
        protected INativeIdent NewAR1Range()
        {
            // The AR1/AR2 range and offset slots must be assigned before expansion asks for them.
            // These getters never create a slot.
            if (AR1RangeLocalSlot == null)
            {
                throw new PlusExpandException("m_AR1RangeLocalSlot can not be null");
            }
            return AR1RangeLocalSlot;
        }

        /// <summary>
        /// Returns the local slot used for AR1 offset access. The slot must have been set before.
        /// </summary>
        /// <returns>the native local slot ident</returns>
        protected INativeIdent NewAR1Offset()
        {
            if (AR1OffsetLocalSlot == null)
            {
                throw new PlusExpandException("m_AR1OffsetLocalSlot can not be null");
            }
            return AR1OffsetLocalSlot;
        }


        /// <summary>
        /// Returns the local slot used for AR2 range access. The slot must have been set before.
        /// </summary>
        /// <returns>the native local slot ident</returns>
        protected INativeIdent NewAR2Range()
        {
            if (AR2RangeLocalSlot == null)
            {
                throw new PlusExpandException("m_AR2RangeLocalSlot can not be null");
            }
            return AR2RangeLocalSlot;
        }

        /// <summary>
        /// Returns the local slot used for AR2 offset access. The slot must have been set before.
        /// </summary>
        /// <returns>the native local slot ident</returns>
        protected INativeIdent NewAR2Offset()
        {
            if (AR2OffsetLocalSlot == null)
            {
                throw new PlusExpandException("m_AR2OffsetLocalSlot can not be null");
            }
            return AR2OffsetLocalSlot;
        }

        /// <summary>
        /// Creates a native local slot ident. The range field is set to LOCAL,
        /// the generation to -1 and the operand type as passed. The number is the next free.
        /// </summary>
        /// <returns>the native local slot ident</returns>
        protected INativeIdent NewLocalSlot(TypeClass operandType)
        {
            // The slot number comes from the allocator as the next free one and is released
            // through the release list.
            INativeIdent native = IdentInfo.GetLocalSlot(IdentManager, operandType);
            if (native == null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            AddIdentToReleaseList(native, false);
            return native;
        }

        /// <summary>
        /// Creates a native global (RAM) slot ident.
        /// </summary>
        /// <returns>the native global slot ident</returns>
        protected INativeIdent NewGlobalSlot(Location range, int slotNumber)        {
            if (slotNumber < 0)
            {
                throw new PlusExpandException("Number not valid for native location.");
            }
            if (range == Location.None || range == Location.Pointer)
            {
                throw new PlusExpandException("Range not allowed" + range.ToString());
            }
            INativeIdent native = IdentInfo.GetGlobalSlot(IdentManager, range, slotNumber);
            if (native == null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            return native;
        }

        /// <summary>
        /// Creates a new label for labling a statement
        /// </summary>
        /// <returns>the label</returns>
        protected ILabel NewLabel()
        {
            var newIdent = IdentManager.IdentFactory.CreateIdent(null, null, OperandScope.Label, AccessModifier.Proper) as ILabel;
            // The label gets its id from the label manager. If the factory returns something that
            // is not an ILabel, newIdent is null here.
            m_LabelManager.SetLabelId(newIdent);
            return newIdent;
        }

        /// <summary>
        /// Creates a native local slot ident for a pointer. The range field is set to LOCAL,
        /// the generation to -1 and the scope to Pointer. The number is the next free pointer.
        /// </summary>
        /// <returns>the native local slot ident</returns>
        protected INativeIdent NewLocalPointer()
        {
            INativeIdent native = IdentInfo.GetLocalPtr(IdentManager);
            if (native == null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            AddIdentToReleaseList(native, false);
            return native;
        }

        /// <summary>
        /// Creates a native local slot ident for a pointer with the given number. The range field is set to LOCAL,
        /// the generation to -1 and the scope to Pointer.
        /// </summary>
        /// <returns>the native local slot ident</returns>
        protected INativeIdent NewLocalPointer(int number)
        {
            INativeIdent native = IdentInfo.GetLocalPtr(IdentManager, number);
            if (native == null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            AddIdentToReleaseList(native, false);
            return native;
        }

        /// <summary>
        /// Reserves a fresh local slot that must not collide with native idents whose lifetime
        /// starts in the parameter copy section. Native idents not yet reserved there are marked
        /// reserved for the duration of the allocation, so the slot allocator skips them, and only
        /// those idents are released again afterwards.
        /// </summary>
        protected INativeIdent NewLocalSlotCopyInOut(TypeClass operandType, bool checkWholeCopyIn = false)
        {
            // This must run before GetLocalSlot; if the order is swapped, the allocator could hand
            // out a slot that a copy-in statement already uses.
            List<IIdent> usedIdents = SetNativeIdentsUsedCopyInOut(checkWholeCopyIn);

            INativeIdent native = IdentInfo.GetLocalSlot(IdentManager, operandType);
            if (native == null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }

            // Passing true here, unlike NewLocalSlot, flags the slot as belonging to the
            // copy-in/copy-out section in the release list.
            AddIdentToReleaseList(native, true);

            // Only idents that this call reserved are unreserved; idents that were already
            // reserved before the call keep their state.
            SetNativeIdentsUnused(usedIdents);

            return native;
        }

        private static void SetNativeIdentsUnused(IList<IIdent> usedIdents)
        {
            foreach (var ident in usedIdents)
            {
                if (ident is INativeIdent)
                {
                    (ident as INativeIdent).Reserved = false;
                }
            }
        }

        /// <summary>
        /// Walks the expanded statement list from InitPtr (whole copy-in) or from CopyIn, stopping
        /// before CopyOut or at the end of the list, whichever comes first. It collects native
        /// idents whose lifetime starts there and that were not yet reserved.
        /// </summary>
        private List<IIdent> SetNativeIdentsUsedCopyInOut(bool checkWholeCopyIn)
        {
            LinkedListNode<IBaseStatement> ptrNode;
            if (checkWholeCopyIn)
            {
                ptrNode = ExpandedLinkList.InitPtr;
            }
            else
            {
                ptrNode = ExpandedLinkList.CopyIn;
            }

            List<IIdent> usedIdents = new List<IIdent>();

            // The null check ends the walk if CopyOut is never reached from the start node.
            // CopyOut itself is excluded.
            for (; ptrNode != ExpandedLinkList.CopyOut && ptrNode != null; ptrNode = ptrNode.Next)
            {
                // Every node in this range is cast to IPlusStatement; a node of another statement
                // type throws InvalidCastException.
                var usedIdentsOfStatement = ((IPlusStatement)ptrNode.Value).LifetimeStarts;
                if (usedIdentsOfStatement != null)
                {
                    foreach (var ident in usedIdentsOfStatement)
                    {
                        if (ident is INativeIdent)
                        {
                            // Skipping already reserved idents keeps them off the returned list,
                            // so the caller never clears a reservation it did not set.
                            if (!(ident as INativeIdent).Reserved)
                            {
                                usedIdents.Add(ident);
                                (ident as INativeIdent).Reserved = true;
                            }
                        }
                    }
                }

            }
            return usedIdents;
        }

        /// <summary>
        /// Does the same as NewLocalSlotCopyInOut, but allocates the next free local pointer
        /// instead of a typed slot. The reservation walk is an inline copy of
        /// SetNativeIdentsUsedCopyInOut, so any change to one must be repeated in the other.
        /// </summary>
        protected INativeIdent NewLocalPointerCopyInOut(bool checkWholeCopyIn = false)
        {
            LinkedListNode<IBaseStatement> ptrNode;
            if (checkWholeCopyIn)
            {
                ptrNode = ExpandedLinkList.InitPtr;
            }
            else
            {
                ptrNode = ExpandedLinkList.CopyIn;
            }

            IList<IIdent> usedIdents = new List<IIdent>();

            for (; ptrNode != ExpandedLinkList.CopyOut && ptrNode != null; ptrNode = ptrNode.Next)
            {
                var usedIdentsOfStatement = ((IPlusStatement)ptrNode.Value).LifetimeStarts;
                if (usedIdentsOfStatement != null)
                {
                    foreach (var ident in usedIdentsOfStatement)
                    {
                        if (ident is INativeIdent)
                        {
                            if (!(ident as INativeIdent).Reserved)
                            {
                                usedIdents.Add(ident);
                                (ident as INativeIdent).Reserved = true;
                            }
                        }
                    }
                }
            }

            // Allocating after the reservation walk keeps pointers used inside the copy section
            // from being handed out again.
            INativeIdent native = IdentInfo.GetLocalPtr(IdentManager);
            if (native == null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            AddIdentToReleaseList(native, true);

            SetNativeIdentsUnused(usedIdents);

            return native;
        }

        /// <summary>
        /// Creates a native indirect ident of scope block pointer indirect with specific pointer and total offset relative to pointer and constant access,thus
        /// always RAM with range bool(d), byte (b), word (w) and dword(d). 
        /// </summary>
        /// <param name="ptrNumber">constant pointer number</param>
        /// <param name="relOffset">total offset in bytes relative to pointer with modified bits and signs</param>
        /// <param name="granted">true if pointer is granted, else false</param>
        /// <param name="typeSafe">true if access is type safe, else false</param>
        /// <param name="isByteBool">used only in case of bool (d) to disinguish between bytebool (bb) and boolean (x)</param>
        /// <returns>native ident of scope block pointer indirect</returns>
        protected INativeIndirect NewBlockPtrIndirectConstOffset(int ptrNumber, int relOffset, bool granted, bool typeSafe,
                bool isByteBool)
        {
            if (ptrNumber < 0)
            {
                throw new PlusExpandException("Number not valid for native location.");
            }
            // Offsets are passed on as uint, so negative values are refused before the cast.
            if (relOffset < 0)
            {
                throw new PlusExpandException("Relative Offset can not be negative.");
            }
            INativeIdent native = IdentManager.IdentFactory.CreateNativeIndirect(OperandScope.PointerIndirect, ptrNumber,
                Location.Pointer, (uint)relOffset, granted,typeSafe, ParentSpecificStatement.None);
            if (native == null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            ((INativeIndirect)native).IsByteBool = isByteBool;
            return native as INativeIndirect;
        }

        /// <summary>
        /// Creates a native indirect ident of scope local pointer indirect with specific pointer,total offset relative to pointer and range,
        /// thus allows for all RAM or Local sub ranges with range bool(d), byte (b), word (w) and dword(d). 
        /// </summary>
        /// <param name="area">area (range) of parameter</param>
        /// <param name="relOffset">total offset in bytes relative to pointer with modified bits and signs</param>
        /// <param name="isByteBool">used only in case of bool (d) to disinguish between bytebool (bb) and boolean (x)</param>
        /// <returns>native ident of scope local pointer indirect</returns>        
        protected INativeIndirect NewLocalPtrCallInstIndirectConstOffset(ParameterArea area, int relOffset, bool isByteBool)
        {
            if (relOffset < 0)
            {
                throw new PlusExpandException("Relative Offset can not be negative.");
            }
            // Only the CL, RT and NRT parameter areas have a call-instance indirect form; any
            // other area throws.
            switch (area)
            {
                case ParameterArea.CL:
                    return NewLocalPtrCallInstClIndirectConstOffset(relOffset);
                case ParameterArea.RT:
                    return NewLocalPtrCallInstRtIndirectConstOffset(relOffset, isByteBool);
                case ParameterArea.NRT:
                    return NewLocalPtrCallInstNrtIndirectConstOffset(relOffset, isByteBool);                    
                default:
                    throw new PlusExpandException("Area not allwed here: " + area.ToString());
            }
        }

        /// <summary>
        /// Creates a native indirect ident of scope local pointer indirect with specific pointer, total offset relative to pointer and constant CL/pointer access.
        /// </summary>
        /// <param name="relOffset">total offset in bytes relative to pointer with modified bits and signs</param>
        /// <returns>Ident of scope LocalPtrCallInst</returns>
        private INativeIndirect NewLocalPtrCallInstClIndirectConstOffset(int relOffset)
        {
            if (relOffset < 0)
            {
                throw new PlusExpandException("Relative Offset can not be negative.");
            }
            // CL access is always granted, not type safe, and never byte-bool, whatever the caller
            // passes.
            INativeIndirect native = IdentManager.IdentFactory.CreateNativeIndirect(
                LocalPtrCalleeInst.RefId, (uint)relOffset,                    
                true, false, ParentSpecificStatement.None);
            if (native == null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            native.IsByteBool = false;
            return native;
        }       
    }
}
