/*
 * Generates intermediate code for a gate that reads a value from a String or WString input and
 * converts it into the gate output. CreatePointerToStringLen produces the ident to read from. For
 * a constant input that ident is a temporary constant built from the input's leading elements. For
 * any other input it is an indirect ident through a temporary pointer that
 * SetNativePointerToVarOrArray loads. GenMoveConvert then converts that ident into the output
 * through an explicit convert helper, with FormalOutputType fixing the output type, so the pointer
 * step must run first and hand its ptr result to the conversion.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.DOLInternal.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.Base.Camera;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.Target.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Dragging.Ext;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDType.Ext.Core;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates {
        internal class MaxLenGate
        : UnaryTypedGate, IFLDMaxLenGate, IFLDEnBoxGate
            , IFLDBoxGate, IFLDGate  {

        public MaxLenGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type) {
            // Both selectors are built from the family's type, so part and wire matching follow
            // the same type as the family.
            PartSelector = new PartSelectorPartAndNotPart(family.Type);
            WireSelector = new WireSelectorWireAndNotWire(family.Type);
        }

        public override IFLDPartAttributes NewPartAttributes(IFLDNet net, int partUID) {
            // partUID is not used; the attributes come only from the net's generic templated
            // defaults.
            return GetNewGenericTemplatedPartAttributes(net);
        }

        public TypeClass FormalOutputType(TypeClass strType) {
            // Only WString yields DInt; String and every other type class yield Int, so rejecting
            // non-string types is left to CreatePointerToStringLen and GenMoveConvert, which
            // throw.
            return (strType == TypeClass.WString) ? TypeClass.DInt : TypeClass.Int;
        }

        public IPlusStatement CreatePointerToStringLen(
            ICompilerTempIdentProvider CompilerTempIdentProvider,
            IFLDPartConnection con, IFLDPlusFragment frag,
            TypeClass strType, IIdent InIdent, out IIdent ptr) {
            // ptr is cleared first; on the constant path it is the only result and the method
            // returns null because no statement is generated.
            ptr = null;

            if (InIdent is IConstant) {
                IConstant tmp;
                if (strType == TypeClass.String) {
                    // For a String constant the first StringVal element becomes a Byte constant,
                    // e.g. StringVal[0] = 254 gives Byte 254.
                    int v = ((InIdent as IConstant).ConstantValue).StringVal[0];
                    tmp = CompilerTempIdentProvider.CreateTempConstant(
                        (ulong)v, TypeClass.Byte);
                } else if (strType == TypeClass.WString) {
                    // For WString the first two elements are combined with the first as the high
                    // byte into a Word, e.g. StringVal[0] = 1 and StringVal[1] = 4 give 1 * 256 +
                    // 4 = 260.
                    int v = ((InIdent as IConstant).ConstantValue).StringVal[0] * 256 
                        + ((InIdent as IConstant).ConstantValue).StringVal[1];
                    tmp = CompilerTempIdentProvider.CreateTempConstant(
                        (ulong)v, TypeClass.Word);
                } else {
                    // Throwing here leaves ptr null.
                    throw new InvalidOperationException(
                        "Incorrect string type");
                }
                ptr = tmp;
                return null;
            }

            // For a non-constant input, a temporary pointer keyed by the connection's language
            // element id is requested, and its operand is the pointer that
            // SetNativePointerToVarOrArray loads.
            var tempVari = CompilerTempIdentProvider.GetTempPtrRef(
                ((con).GetLanguageElementId()), OperandScope.Temporary);
            ptr = tempVari.Operand;

            // This constant is passed as the granted length; setType true also makes the pointer
            // carry the input's type id.
            var tempConst = CompilerTempIdentProvider.CreateTempConstant(
                2, TypeClass.USInt);

            var pls = SetNativePointerToVarOrArray(
                frag, con, CompilerTempIdentProvider, ptr, InIdent,
                tempConst, true);

            // The cast assumes any non-constant InIdent is an IWelratorStorageExtended; other
            // idents fail with a null reference here.
            var isTypeSafe = con.Net.Dependency.PlusExpandUtilities.IsTypeSafe(
                (InIdent as ISimaticStorageExtended).AccessedArea);

            // The indirect ident at offset 0 through the pointer's RefId replaces ptr, so callers
            // read what the pointer addresses rather than the pointer itself; it is registered
            // with the provider to be freed.
            var directIdent = CompilerTempIdentProvider.IdentManager.
                IdentFactory.CreateNativeIndirect(
                    ptr.RefId, 0, true, isTypeSafe,
                    ParentSpecificStatement.EntryFBINomsa);

            CompilerTempIdentProvider.AddIdentToBeFreed(directIdent);

            ptr = directIdent;
            return pls;
        }

        public IPlusStatement GenMoveConvert(
            IFLDPartConnection con, IFLDPlusFragment frag,
            TypeClass strType, IIdent ptr, IReference outIdent,
            AfterConvertCallback afterConvertCallback) {

            // The source type follows the string type: String reads a USInt and WString a UInt, so
            // WString converts UInt to DInt and String converts USInt to Int.
            TypeClass outType = FormalOutputType(strType);
            // The helper gets a lambda so it can obtain fresh temp ident providers from the net's
            // container while generating.
            var cv = con.Net.Dependency.TypeConverterFactory.GetNewExplicitConvertHelper(
                frag.GetNewConvertHelperBaseDependency(
                    () => con.Net.TempIdentContainer.GetNewCompilerTempIdentProvider(
                        UseVirtualNatives.Enabled),
                    con.Net.Dependency.CompilerUtility,
                    con.Net.Dependency.InstructionInfoManager),
                frag.Compiler, outType);

            IPlusStatement ret;
            if (strType == TypeClass.String) {
                ret = cv.Generate(con, TypeClass.USInt, outType, ptr, outIdent,
                    afterConvertCallback);
            } else if (strType == TypeClass.WString) {
                ret = cv.Generate(con, TypeClass.UInt, outType, ptr, outIdent,
                    afterConvertCallback);
            } else {
                throw new InvalidOperationException(
                    "Incorrect string type");
            }

            // The natives used by the helper are released once Generate has produced the
            // statement.
            cv.FreeUsedNatives();
            return ret;
        }

        /// <summary>
        /// Chooses how to point pointer at varOrArray by where the operand lives. Interface
        /// accesses in a function block's in-static, in-out or output sections use a base temporary
        /// plus an offset. Constants and non-interface operands use GetConstPointer with the
        /// granted length. Static and other in-out or in-static members use their memory slot. With
        /// setType, the operand's type id is then stored in the pointer.
        /// </summary>
        protected IPlusStatement SetNativePointerToVarOrArray(
            IFLDPlusFragment frag, IFLDPartConnection con,
            ICompilerTempIdentProvider CompilerTempIdentProvider, IIdent pointer,
            IIdent varOrArray, IIdent grantedLength, bool setType) {

            IPlusStatement pls = null;
            // All references are made against the connection's language element id.
            Int32 PartId = con.GetLanguageElementId();

            var newLength = grantedLength.ToReference(PartId);
            var ptrOperand = pointer.ToReference(PartId);
            var varOrArrayOperand = varOrArray.ToReference(PartId);

            if (varOrArray is IInterfaceAccess) {
                var varToAccess = varOrArray as IInterfaceAccess;

                //PROFINET-Limitation 
                if ((((con.Net.Dependency.Parent).Blocktype == BlockClass.FunctionBlock) ||
                    ((con.Net.Dependency.Parent).Blocktype == BlockClass.SystemFunctionBlock)) &&
                    (((varToAccess.Section == Section.InStatic) ||
                    (varToAccess.Section == Section.InOutParameter) ||
                    (varToAccess.Section == Section.OutputParameter)))) {

                    // The temporary base pointer depends on the accessed area: Input, InputOutput
                    // and every other area each pass a different slot argument.
                    IReference tempAccessOperand;
                    var aa = varToAccess.AccessedArea;
                    if (aa == ParameterArea.Input) {
                        tempAccessOperand = CompilerTempIdentProvider.GetTempPtrRef(
                            PartId, OperandScope.Temporary, 2);
                    } else if (aa == ParameterArea.InputOutput) {
                        tempAccessOperand = CompilerTempIdentProvider.GetTempPtrRef(
                            PartId, OperandScope.Temporary, 3);
                    } else {
                        tempAccessOperand = CompilerTempIdentProvider.GetTempPtrRef(
                            PartId, OperandScope.Temporary, 4);
                    }
                    // The offset is the absolute plus the relative offset, e.g. AbsOffset 8 and
                    // RelOffset 2 give 10, added to the base into ptrOperand.
                    var oId = CompilerTempIdentProvider.CreateTempConstant(
                        varToAccess.AbsOffset + varToAccess.RelOffset,
                        TypeClass.UDInt);
                    pls = frag.GeneratesWithType(
                        TypeClass.DInt, PlusOperator.Add, con, new Object[] {
                            ptrOperand,
                            tempAccessOperand.Operand.ToReference(PartId),
                            oId.ToReference(PartId) });                    
                    // A MoveR between the granted length and the pointer follows the address
                    // addition.
                    pls = frag.Generates(PlusOperator.MoveR, con,
                        new Object[] {
                            newLength,
                            ptrOperand });
                }
                else if (varToAccess.Section == Section.Constant) {
                    // A constant's pointer is taken from its operand together with the granted
                    // length.
                    pls = frag.Generates(
                        PlusOperator.GetConstPointer, con, new Object[] {
                            newLength, ptrOperand, varOrArrayOperand});
                } else if (varToAccess.Section == Section.InStatic ||
                    varToAccess.Section == Section.InOutParameter ||
                    varToAccess.Section == Section.Static) {
                    // In-static and in-out members reach this branch only outside function and
                    // system function blocks, where the first branch does not catch them; static
                    // members always do.
                    IMemoryLayout memoryLayout
                        = varToAccess.GetMember().MemoryLayout;
                    // Only a member placed in memory has a slot number usable as the register
                    // offset; any other location throws.
                    if (memoryLayout.Member.SlotType != Location.Memory) {
                        // var.setPointer() with MemoryLayout Area are not allowed
                        throw new PlusGeneratorException(
                            "MaxLenGate::SetNativePointerToVarOrArray() "
                            + "requires a pointer");

                    } else {
                        Int32 regOffset = memoryLayout.Member.SlotNumber;

                        var temp = CompilerTempIdentProvider.GetTempPtrRef(
                            PartId, OperandScope.Temporary, regOffset);

                        // A positive relative offset is added to the slot pointer; zero or a
                        // negative value copies the slot pointer unchanged.
                        if (varToAccess.RelOffset > 0) {
                            var tOffset = CompilerTempIdentProvider.CreateTempConstant(
                                varToAccess.RelOffset, TypeClass.DInt);

                            pls = frag.GeneratesWithType(TypeClass.DInt, PlusOperator.Add,
                                con, new Object[] {
                                    ptrOperand,
                                    temp,
                                    tOffset.ToReference(PartId) });

                        } else {
                            pls = frag.Generates(PlusOperator.SetPointerR, con,
                                new Object[] {
                                    ptrOperand,
                                    temp });
                        }
                    }
                }
            } else { // no iaccess
                //The source is an Array and has MemoryLayout Block -> calc Pointer
                pls = frag.Generates(PlusOperator.GetConstPointer, con, new Object[] {
                    newLength, ptrOperand, varOrArrayOperand });
            }

            // The type id is the operand's type Rid as a UDInt constant; the cast requires
            // varOrArray to be an IOperand.
            if (setType) {
                // typefield of pointer needs data type of var to be identified 
                // in connections
                var constTypeid = CompilerTempIdentProvider.CreateTempConstant(
                    (varOrArray as IOperand).Type.Rid, TypeClass.UDInt);

                pls = frag.Generates(PlusOperator.SetConstPointer, con, new Object[] {
                    ptrOperand, constTypeid.ToReference(PartId) });
            }

            // This is null when no branch matched and setType is false, e.g. an output parameter
            // outside a function block.
            return pls;
        }
    }
}
