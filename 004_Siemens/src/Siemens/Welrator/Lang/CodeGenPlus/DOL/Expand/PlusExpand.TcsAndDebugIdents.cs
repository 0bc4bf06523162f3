using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Model.DOLInternal.CompilerInternals;



namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    public sealed partial class PlusExpand : PlusExpandBase
    {
        /// <summary>
        /// Examines the actual parameter and returns whether it is a passed constant block pointer.
        /// </summary>
        /// <param name="actualParameter">Actual parameter</param>
        /// <returns><code>True</code> if the actual parameter is a constant block pointer)</returns>
        private static bool IsConstantBlockTypePassing(IIdent actualParameter)
        {
            // known constant value?
            if (actualParameter is IFBBlock || actualParameter is IFCBlock)
            {
                return true;
            }

            IDBBlock db = actualParameter as IDBBlock;
            if (db == null)
            {
                return false;
            }

            // A DB counts as a constant block pointer only when its type is not a structure;
            // structured DBs are passed as data.
            return !PlusExpandUtilities.IsStruct(db.Type.TypeClass);
        }

        /// <summary>
        /// Returns a type equivalent to the formal accessed type described by the formal access info.
        /// Result is a qualified integer and not contrary: Width of INT and BOOL are the same, but type
        /// is different.
        /// </summary>
        /// <param name="accessInfo">Describes all informations of a formal parameter.</param>
        /// <returns>Simatic type</returns>
        private static Type GetType(FormalAccessInfo accessInfo)
        {
            // The size is part of the result, so two formals with equal width but different type
            // classes give different types.
            return Type.FromTypeAndSize(accessInfo.SwType,
                (uint)GetSizeInBits(accessInfo));
        }

        /// <summary>
        /// Returns the accessed size of the parameter in bits described in the given formal access
        /// info. Should only be used for parameters, not blockvariables!
        /// </summary>
        /// <param name="accessInfo">Formal access info.</param>
        /// <returns>Size in bits.</returns>
        private static int GetSizeInBits(FormalAccessInfo accessInfo)
        {
            int size = 0;
            // Size lookup order: multi-instance area first, then block slot pointer, then the
            // padded member size. If none is present the size is 0.
            IMemoryLayout mem = accessInfo.BlockParameterInfo.GetMember().MemoryLayout;
            if (mem.MultiFB != null)
            {
                size = mem.MultiFB.GetAreaSize(accessInfo.ParameterArea);
            }
            else if (mem.BlockSlotPointer != null)
            {
                size = mem.BlockSlotPointer.GetAreaSize(accessInfo.ParameterArea);
            }
            else if (mem.Member != null)
            {
                size = mem.Member.PaddedSize;
            }

            return size;
        }

        /// <summary>
        /// Generates the TCS statements.
        /// </summary>
        /// <param name="tcsType">Detected tcs type.</param>
        /// <param name="actualInfo">Actual information.</param>
        /// <param name="debugParameter">A debug ident. 'null' when no debug ident is
        /// provided. Refer to class <see cref="Parameter.ExpandDIManager"/> by which type
        /// of debug information this operand was resolved.</param>
        /// <param name="isCopyIn">Indicates whether the callback has to be called for a
        /// copy-in operation.</param>
        /// <param name="isCopyOut">Indicates whether the callback has to be called for a
        /// copy-out operation.</param>
        private void CreateTCSStatements(
            IPlusExpandOperandType tcsType,
            ActualAccessInfo actualInfo,
            IIdent debugParameter,
            bool isCopyIn,
            bool isCopyOut)
        {
            {
                // runtime relevant for deref of FB/FC (POINTER TO FB); no array
                bool needSimulatedArrayAccess = PlusExpandUtilities.IsAccessDerefOfFbt(actualInfo.Operand);

                // Callbacks run only when there is a debug ident and either no array or reference
                // sequence is needed, or the access is a dereference of an FB/FC pointer.
                bool arraySupport = PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualInfo.Operand);
                if (isCopyIn)
                {
                    if (!(debugParameter == null) && (!arraySupport || needSimulatedArrayAccess))
                    {
                        var debugIdent = debugParameter;

                        // Idents that need a slice sequence get no copy-in callback.
                        if (PlusExpandUtilities.IsSliceSequenceNeeded(debugIdent) == false)
                        {
                            CallCopyInCallBacks(
                                (IOperand)debugIdent, tcsType, ExpandedLinkList.AddPStmntCopyIn, actualInfo);
                            // Expand-local idents are released right after each callback batch, so
                            // the copy-out pass does not reuse those from copy-in.
                            ReleaseExpandLocalIdents();
                        }
                    }
                }

                if (isCopyOut)
                {
                    if (!(debugParameter == null) && (!arraySupport || needSimulatedArrayAccess))
                    {
                        var debugIdent = debugParameter;

                        if (!PlusExpandUtilities.IsSliceSequenceNeeded(debugIdent))
                        {
                            CallCopyOutCallBacks(
                                (IOperand)debugIdent, tcsType, ExpandedLinkList.AddPStmntCopyOut, actualInfo);
                            ReleaseExpandLocalIdents();
                        }
                    }
                }
            }
        }

        private static IPlusExpandOperandType SuggestTcsType(IPlusExpandOperandType formalType,
            ActualAccessInfo actualInfo, bool debugOperandIsFormal)
        {
            // Without an actual operand there is nothing to compare against, so the formal type is
            // used.
            if (actualInfo == null || actualInfo.Operand == null)
            {
                return formalType;
            }

            // For BOOL and S5TIME formals, a BOOL constant written without IEC notation keeps the
            // formal type.
            if (formalType.OperandType == TypeClass.X
                || formalType.OperandType == TypeClass.S5T)
            {
                if (actualInfo.Operand is IConstant
                    && !((IConstant)actualInfo.Operand).FormatFlags.HasFlag(FormatFlags.IecNotation)
                    && actualInfo.Type == TypeClass.X)
                {
                    // Assigning of a constant to a BOOL is specified for S5TIME too
                    return formalType;
                }
            }

            if ((formalType.OperandType == TypeClass.DINT && actualInfo.Type == TypeClass.UDINT)
                || (formalType.OperandType == TypeClass.LINT && actualInfo.Type == TypeClass.ULINT))
            {
                // Only constants are accepted here; a non-constant unsigned actual falls through
                // to the actual type.
                if (actualInfo.Operand is IConstant)
                {
                    // Constant UINT/UDINT actual arguments are also accepted for INT/DINT
                    // formal parameters.
                    return formalType;
                }
            }

            // A WORD actual for a BYTE formal always uses the formal type.
            if (formalType.OperandType == TypeClass.BYTE && actualInfo.Type == TypeClass.WORD)
            {
                return formalType;
            }

            // choose the formal type if actual is char -> the code generation correctly
            // detects the special case
            switch (actualInfo.Type)
            {
                case TypeClass.CHAR:
                case TypeClass.WCHAR:
                case TypeClass.STRING:
                case TypeClass.WSTRING:
                    return formalType;
            }

            // choose the formal type for "by reference" type passing
            if (debugOperandIsFormal && formalType.OperandType == TypeClass.BYTE)
            {
                return formalType;
            }

            // Timer actuals take their width from the operand's bit size instead of the size
            // recorded in the access info.
            if (actualInfo.IsIECTIMER)
            {
                return Type.FromTypeAndSize(actualInfo.SwType, actualInfo.Operand.BitSize);
            }

            return Type.FromTypeAndSize(
                actualInfo.SwType, (uint)actualInfo.SizeInBitsActual);
        }

        private IIdent GetActualDebugIdent(ActualAccessInfo actualInfo)
        {
            BlockClass blockType = Caller.Blocktype;

            if (actualInfo.IsIECTIMER)
            {
                // An IEC timer actual is re-resolved with timer handling switched off, so the
                // switch below sees the underlying operand's classification rather than the timer
                // wrapper.
                actualInfo = ParamManager.GetActualInfos(actualInfo.Operand, false);
                actualInfo.IgnoreIEC_Timer = true;
            }

            switch (actualInfo.ActualMatrixType)
            {           
                case ActualParameterType.ActParaNull:
                    throw new PlusExpandException("No actpara there");
                case ActualParameterType.SimpleOperand:
                    // A code block argument is passed by its block number, turned into an INT
                    // constant.
                    if (actualInfo.Operand is ICodeBlockOperand iCBO)
                    {

                        var initInfo = IdentManager.CreateInitInfo();
                        initInfo.DataType = TypeClass.INT;
                        // The number is truncated to 16 bits by the ushort cast.
                        initInfo.UIntVal = (ushort)iCBO.Number;
                        return IdentManager.IdentFactory.CreateConstant(null,
                            initInfo.ValueString, initInfo);
                    }
                    else if (actualInfo.Operand is IDBBlock iDBBlock && PlusExpandUtilities.IsStruct(iDBBlock.Type.TypeClass))
                    {
                        var identFactory = IdentManager.IdentFactory as IBaseIdentFactoryInternal;
                        return identFactory.CreateGlobalAccess(iDBBlock.Number, 0, (uint)actualInfo.SizeInBitsActual, actualInfo.ParameterArea, iDBBlock.Type.TypeClass, AccessModifier.None, false);
                    }
                    else
                    {
                        return actualInfo.Operand;
                    }
                        

                case ActualParameterType.Constant:
                case ActualParameterType.DB_Value:
                case ActualParameterType.StructGlobal:
                case ActualParameterType.SimpleTlDirect:
                case ActualParameterType.SimpleTlComponent:
         
                case ActualParameterType.StructTl:
                case ActualParameterType.AnyTl:
               
                case ActualParameterType.DB_ANY_Temp:
                    return actualInfo.Operand;

                case ActualParameterType.Typed_Pointer:
                    return IdentManager.IdentFactory.CreateNativeIdent(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location.MB, OperandScope.Global_Memory, actualInfo.NativeLocation);
 

                case ActualParameterType.SimpleInComponent:
                case ActualParameterType.SimpleInOutComponent:
                case ActualParameterType.StructInOutComponent:
                case ActualParameterType.StructInOut:
                    return IdentManager.IdentFactory.CreateNativeIndirect(
                        OperandScope.Global_Memory,
                        actualInfo.NativeLocation,
                        DOLExternal.MC7plus.Location.MB,
                        (uint)actualInfo.GetOffset(),
                        true,
                        PlusExpandUtilities.IsTypeSafe(actualInfo.ParameterArea),
                        ParentSpecificStatement.None);
                // Any classification not listed above falls through here. In an FB or SFB the
                // argument lives in the own instance, addressed by a constant offset.
                default:
                    if (blockType == BlockClass.FB
                        || blockType == BlockClass.SFB)
                    {
                        return this.NewBlockPtrOwnInstIndirectConstOffset(
                            actualInfo.ParameterArea, actualInfo.GetOffset(), false);
                    }
                    else if (actualInfo.NativeRange == DOLExternal.MC7plus.Location.None)
                    {
                        throw new PlusExpandException("Native range not set.");
                    }
                    else
                    {
                        // A byte-range location is reached indirectly through the native location
                        // at the parameter's offset; other ranges are addressed directly.
                        if (actualInfo.NativeRange == DOLExternal.MC7plus.Location.MB)
                        {
                            return IdentManager.IdentFactory.CreateNativeIndirect(
                                OperandScope.Global_Memory,
                                actualInfo.NativeLocation,
                                DOLExternal.MC7plus.Location.MB,
                                (uint)actualInfo.GetOffset(),
                                true,
                                PlusExpandUtilities.IsTypeSafe(actualInfo.ParameterArea),
                                ParentSpecificStatement.None);
                        }
                        else
                        {
                            return IdentManager.IdentFactory.CreateNativeIdent(
                                actualInfo.NativeRange,
                                OperandScope.Global_Memory,
                                actualInfo.NativeLocation);
                        }
                    }
            }
        }

        /// <summary>
        ///     Patches the init statements of local static pointer locations,
        ///     which are initialized directly by the IL plusexpand phase.
        /// </summary>
        private bool PatchInitLocalPointersDB_Temp()
        {
            IList<NativeAddressInfo> ptrList = AddressManager.GetAccessedDBPointer();
            foreach (NativeAddressInfo pair in ptrList)
            {
                int baseByteOffset = 0;
                // Round the highest accessed bit up to whole bytes: 17 bits gives 2 plus 1, so 3
                // bytes; 16 bits gives exactly 2. A value of zero gives an offset of zero.
                baseByteOffset = (pair.MaxAccessedBit / 8);
                if (pair.MaxAccessedBit % 8 != 0)
                {
                    baseByteOffset++;
                }

                IPlusStatement stmnt = pair.InitStatement;
                // The write flag is copied over before the operand is replaced, so the init
                // statement carries the write need recorded by the address manager.
                stmnt.Write = pair.IsWriteNeeded;

                // Operand 0/0 of the init statement receives the byte count as a UDINT constant,
                // replacing the start value it was created with.
                stmnt.SetOperand(0, 0, NewNativeConstant(TypeClass.UDINT, OperandWidth.Word, baseByteOffset));
            }

            // The temp pointer is optional; when no local temp pointer was accessed, nothing is
            // patched for it.
            NativeAddressInfo ptrLocalDB_TEMP =
                AddressManager.GetAccessedLocalPtrForTemp();
            if (ptrLocalDB_TEMP != null)
            {
                int baseByteOffset = 0;
                // Same rounding as for the DB pointers: 9 bits gives 1 plus 1, so 2 bytes.
                baseByteOffset = ptrLocalDB_TEMP.MaxAccessedBit / 8;
                if (ptrLocalDB_TEMP.MaxAccessedBit % 8 != 0)
                {
                    baseByteOffset++;
                }

                IPlusStatement stmnt = ptrLocalDB_TEMP.InitStatement;
                stmnt.Write = ptrLocalDB_TEMP.IsWriteNeeded;

                stmnt.SetOperand(
                    0, 0, NewNativeConstant(TypeClass.UDINT, OperandWidth.Word, baseByteOffset));
            }

            // Always true; the result carries no failure information.
            return true;
        }

        private IPlusExpandCallback CreateExpandCallback(int mc7plusUid)
        {
            // Without debugging, or without a positive uid, a blind callback is returned and no
            // language elements are looked up.
            if (!DIManager.IsDebuggingEnabled)
            {
                return BlindPlusExpandCallback.GetInstance();
            }

            if (mc7plusUid <= 0)
            {
                return BlindPlusExpandCallback.GetInstance();
            }

            var languageElements = m_DebugInfoCreator.GetLanguageElements(mc7plusUid);
            return new RegularAccessExpandDiCallback(
                m_DebugOperandReader, languageElements);

        }

        /// <summary>
        /// Expands a single statement with local or global access.
        /// </summary>
        /// <param name="plusStatement">Statement to expand.</param>
        /// <param name="realStatement">Reference to the statement which is emitted.</param>
        /// <param name="refParaPos">Positions of all reference parameter described
        /// in the specified <see cref="plusStatement" />.</param>
        /// <param name="localParaPos">Positions of all local access parameter described
        /// in the specified <see cref="plusStatement" />.</param>
        /// <param name="globalParaPos">Positions of all global access parameter
        /// described in the specified <see cref="plusStatement" />.</param>
        /// <param name="dataTypeAccessPos">Positions of all data type access parameter
        /// described in the specified <see cref="plusStatement" />.</param>
        /// <param name="behindTcsInfo">If a formal parameter is local or global,
        /// the value and the address layer will be expanded and a TCS statement
        /// may follow. When TCS statements are required they will be collected in 
        /// <see cref="behindTcsInfo"/></param>
        /// <returns></returns>
        private IPlusStatement ExpandLocalGlobalAccessSingleStatement(IPlusStatement plusStatement, IPlusStatement realStatement, int[] refParaPos, int[] localParaPos,
            int[] globalParaPos, int[] dataTypeAccessPos, BehindTcsInfo behindTcsInfo)
        {
            // A single statement is expanded with no parent context, marked by null and position
            // -1.
            return ExpandLocalGlobalAccess(null,
                -1,
                plusStatement,
                realStatement,
                refParaPos,
                localParaPos,
                globalParaPos,
                dataTypeAccessPos,
                behindTcsInfo);
        }

    }
}
