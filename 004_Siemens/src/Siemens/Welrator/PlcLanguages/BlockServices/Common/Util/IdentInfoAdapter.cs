/*
 * Exposes a set of identifier, type, constant and register queries as an instance implementing
 * IIdentInfo, so code that only holds the interface can reach helpers that are otherwise static.
 * Every method body is a single forwarding call. Most calls go to the static IdentInfo class;
 * IsFBParaStatAccess and IsFCParaAccess go to IdentFactoryExtensions, IsIdentMultiInstance to
 * SyntaxCheck, IsTemporaryIdent to IdentManagerStaticHelper and IsOperandNULLConstant to
 * ICCompileHelper. The class has no fields, so its methods share no state and can be called in any
 * order; arguments, out and ref values, results and exceptions pass straight through from the
 * static targets.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.InternalNet;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockServices.Common.Util
{
    /// <summary>
    /// Because it keeps no state, one instance can be reused by any number of callers, and its
    /// answers depend only on the arguments and on whatever the static targets read themselves.
    /// </summary>
    internal sealed class IdentInfoAdapter : IIdentInfo
    {
        /// <summary>
        /// These getters return fixed member-name strings for counter and timer outputs and values,
        /// the same literal on every call; editing one changes every caller that builds member
        /// names through this interface.
        /// </summary>
        public string sIECCounterQ_Down => "QD";
        public string sIECCounterQ_Up => "QU";
        public string sIECQ => "Q";
        public string sIECTimerElapsed => "ET";
        public string sIECTimerPreset => "PT";
        public string sIECCounterCountValue => "CV";

        #region IIdentInfo Members

        /// <summary>
        /// No null check is made here, so a null identifier gets whatever handling IdentInfo gives
        /// it; the same holds for every other forwarding method except IsTemporaryIdent.
        /// </summary>
        public TypeClass BaseTypeFromIdent(IIdent iid)
        {
            return IdentInfo.BaseTypeFromIdent(iid);
        }

        /// <summary>
        /// The two BitLength overloads take either an operand width or a type class, and C#
        /// overload resolution sends each to the IdentInfo overload with the same parameter type.
        /// </summary>
        public int BitLength(OperandWidth width)
        {
            return IdentInfo.BitLength(width);
        }

        public int BitLength(TypeClass ot)
        {
            return IdentInfo.BitLength(ot);
        }

        /// <summary>
        /// The pin types arrive as an untyped System.Array and are passed on unchanged, so any
        /// checking of the element type is left to IdentInfo.
        /// </summary>
        public bool CheckHWDataType(TypeClass identType, Array pinTypeArray)
        {
            return IdentInfo.CheckHWDataType(identType, pinTypeArray);
        }

        public bool CheckIsPLC1200Version41OrLater(IIECPLObject iecplObject)
        {
            return IdentInfo.CheckIsPLC1200Version41OrLater(iecplObject);
        }

        public bool CheckIsStringChar(IIdent ident)
        {
            return IdentInfo.CheckIsStringChar(ident);
        }

        /// <summary>
        /// The expected language level is handed over as given; comparing it with the block's own
        /// level happens entirely in IdentInfo.
        /// </summary>
        public bool CheckLanguageLevel(IIECPLObject codeBlock, PlcLanguageLevel expectedLanguageLevel)
        {
            return IdentInfo.CheckLanguageLevel(codeBlock, expectedLanguageLevel);
        }

        /// <summary>
        /// Compares an already computed bit size against the pin software types rather than reading
        /// the size from an identifier.
        /// </summary>
        public bool CompareBitSize(int identBitSize, ISplSwType[] pinTypeArray)
        {
            return IdentInfo.CompareBitSize(identBitSize, pinTypeArray);
        }

        /// <summary>
        /// Overload taking an instruction; a second overload further down takes the callee block
        /// and its interface info instead.
        /// </summary>
        public bool DataBlockNeedsUpdate(IInstruction instruction, IDBBlock instanceDB)
        {
            return IdentInfo.DataBlockNeedsUpdate(instruction, instanceDB);
        }

        public SimpleAccessModifier GetAccessModifierFromIdent(IIdent ident)
        {
            return IdentInfo.GetAccessModifierFromIdent(ident);
        }

        /// <summary>
        /// C# requires the static helper to assign both out values before returning, so the caller
        /// always gets definite values back through this wrapper.
        /// </summary>
        public bool GetArrayInfo(IIdentManager identmanager, IIdent ident, out int normalizedIndexOfElement, out int arrayBitSize)
        {
            return IdentInfo.GetArrayInfo(identmanager, ident, out normalizedIndexOfElement, out arrayBitSize);
        }

        /// <summary>
        /// Same as the overload above, but also passes out the array's lower bound as an extra out
        /// value.
        /// </summary>
        public bool GetArrayInfo(IIdentManager identmanager, IIdent ident, out int normalizedIndexOfElement, out int arrayBitSize, out int lowerbound)
        {
            return IdentInfo.GetArrayInfo(identmanager, ident, out normalizedIndexOfElement, out arrayBitSize, out lowerbound);
        }

        public INativeIdent GetBlockPtr(IIdentManager identManager, int ptrNumber)
        {
            return IdentInfo.GetBlockPtr(identManager, ptrNumber);
        }

        public TypeClass GetCalleeType(IBlockInterfaceInfo blockInterfaceInfo)
        {
            return IdentInfo.GetCalleeType(blockInterfaceInfo);
        }

        /// <summary>
        /// Differs from the overload above only by handing an identifier manager to IdentInfo as
        /// well.
        /// </summary>
        public TypeClass GetCalleeType(IBaseIdentManager identManager, IBlockInterfaceInfo blockInterfaceInfo)
        {
            return IdentInfo.GetCalleeType(identManager, blockInterfaceInfo);
        }

        public int GetCalleeTypeRidNumber(IIdentManager identManager, IBlockInterfaceInfo blockInterfaceInfo)
        {
            return IdentInfo.GetCalleeTypeRidNumber(identManager, blockInterfaceInfo);
        }

        /// <summary>
        /// Builds a constant from its textual value and a type class; the overload below builds one
        /// from an operand width and a raw long value instead.
        /// </summary>
        public IConstant GetConstant(IIdentManager identManager, TypeClass type, string value)
        {
            return IdentInfo.GetConstant(identManager, type, value);
        }

        public IConstant GetConstant(IIdentManager identManager, TypeClass type, OperandWidth width, long constLWord)
        {
            return IdentInfo.GetConstant(identManager, type, width, constLWord);
        }

        public int GetConstantStringLength(IInitInfo initInfo)
        {
            return IdentInfo.GetConstantStringLength(initInfo);
        }

        public TypeClass GetExpectedTypeFromArray(ISplSwType[] array)
        {
            return IdentInfo.GetExpectedTypeFromArray(array);
        }

        /// <summary>
        /// The parameterless form and the numbered form below map to the matching IdentInfo
        /// overloads; no number is chosen or checked here.
        /// </summary>
        public INativeIdent GetLocalPtr(IIdentManager identManager)
        {
            return IdentInfo.GetLocalPtr(identManager);
        }

        public INativeIdent GetLocalPtr(IIdentManager identManager, int number)
        {
            return IdentInfo.GetLocalPtr(identManager, number);
        }

        /// <summary>
        /// GetLocalSlot comes in two forms, one keyed by a native location and one by an operand
        /// type class, each forwarded to its IdentInfo counterpart.
        /// </summary>
        public INativeIdent GetLocalSlot(IIdentManager identManager, Location nativeLocation)
        {
            return IdentInfo.GetLocalSlot(identManager, nativeLocation);
        }

        public INativeIdent GetLocalSlot(IIdentManager identManager, TypeClass operandType)
        {
            return IdentInfo.GetLocalSlot(identManager, operandType);
        }

        public OperandRange GetOperandRangeFromIdent(IIdent ident)
        {
            return IdentInfo.GetOperandRangeFromIdent(ident);
        }

        /// <summary>
        /// The return type is written fully qualified, which keeps ISimaticStorage bound to the
        /// IdentManager Ident namespace whatever else the many imports bring in.
        /// </summary>
        public Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage GetTempMemberAccess(IIdent ident, string member)
        {
            return IdentInfo.GetTempMemberAccess(ident, member);
        }

        public string GetTypeNameFormalSideArray(ISplSwType[] pinTypeArray, TypeClass expectedType)
        {
            return IdentInfo.GetTypeNameFormalSideArray(pinTypeArray, expectedType);
        }

        public string GetTypeNameFromIdentForSyntaxCheck(IIdent iid, IMemberContainer member)
        {
            return IdentInfo.GetTypeNameFromIdentForSyntaxCheck(iid, member);
        }

        /// <summary>
        /// Both GetTypeNameFromPinTypeArray overloads build a type name from pins, one from type
        /// classes and one from software types.
        /// </summary>
        public string GetTypeNameFromPinTypeArray(TypeClass[] typeArray)
        {
            return IdentInfo.GetTypeNameFromPinTypeArray(typeArray);
        }

        public string GetTypeNameFromPinTypeArray(ISplSwType[] typeArray)
        {
            return IdentInfo.GetTypeNameFromPinTypeArray(typeArray);
        }

        /// <summary>
        /// The explicit cast turns the helper's result into a plain Guid; if that result can ever
        /// be null, the cast throws instead of yielding an empty Guid.
        /// </summary>
        public Guid GetVersionGuidFromIdent(IIdent ident)
        {
            return (Guid)IdentInfo.GetVersionGuidFromIdent(ident);
        }

        /// <summary>
        /// Returns a nullable location as produced by IdentInfo; TryGetXRefLocationFromIdent
        /// further down takes the same parameters and reports through a bool and an out value
        /// instead.
        /// </summary>
        public CrossRefLocation? GetXRefLocationFromIdent(IIdent ident, int netID, int uid)
        {
            return IdentInfo.GetXRefLocationFromIdent(ident, netID, uid);
        }

        public bool IsAnyReal(TypeClass ot)
        {
            return IdentInfo.IsAnyReal(ot);
        }

        public bool IsCharInString(IIdent ident)
        {
            return IdentInfo.IsCharInString(ident);
        }

        public bool IsDBAnyOnFBTSupported(IIECPLObject codeBlock)
        {
            return IdentInfo.IsDBAnyOnFBTSupported(codeBlock);
        }

        /// <summary>
        /// The extra pin type block is passed along so IdentInfo can decide support from both
        /// objects rather than from the code block alone.
        /// </summary>
        public bool IsDBAnyOnFBTSupported(IIECPLObject codeBlock, IIECPLObject pinTypeBlock)
        {
            return IdentInfo.IsDBAnyOnFBTSupported(codeBlock, pinTypeBlock);
        }

        /// <summary>
        /// Unlike most neighbours this targets IdentFactoryExtensions, called with ordinary static
        /// syntax on the interface access, as is IsFCParaAccess below.
        /// </summary>
        public bool IsFBParaStatAccess(IInterfaceAccess interfaceAccess)
        {
            return IdentFactoryExtensions.IsFBParaStatAccess(interfaceAccess);
        }

        public bool IsFCParaAccess(IInterfaceAccess interfaceAccess)
        {
            return IdentFactoryExtensions.IsFCParaAccess(interfaceAccess);
        }

        public bool IsGateCallBox(GateCheckExceptionRule gateException)
        {
            return IdentInfo.IsGateCallBox(gateException);
        }

        public bool IsGateMoveOrFillBlock(GateCheckExceptionRule gateException)
        {
            return IdentInfo.IsGateMoveOrFillBlock(gateException);
        }

        /// <summary>
        /// Forwards to SyntaxCheck instead of IdentInfo.
        /// </summary>
        public bool IsIdentMultiInstance(IIdent ident)
        {
            return SyntaxCheck.IsIdentMultiInstance(ident);
        }

        public bool IsIECTimerElapsed(IIdent ident)
        {
            return IdentInfo.IsIECTimerElapsed(ident);
        }

        public bool IsIntOrUnsignedIntOrUnorderedType(TypeClass operandType)
        {
            return IdentInfo.IsIntOrUnsignedIntOrUnorderedType(operandType);
        }

        public bool IsIntType(TypeClass ot)
        {
            return IdentInfo.IsIntType(ot);
        }

        public bool IsNameEqual(string name1, string name2)
        {
            return IdentInfo.IsNameEqual(name1, name2);
        }

        public bool IsNotExtensibleType(TypeClass ot)
        {
            return IdentInfo.IsNotExtensibleType(ot);
        }

        /// <summary>
        /// The two-argument overload also passes the identifier, so IdentInfo can consider more
        /// than the type class alone.
        /// </summary>
        public bool IsNotExtensibleType(IIdent iid, TypeClass ot)
        {
            return IdentInfo.IsNotExtensibleType(iid, ot);
        }

        public bool IsParaStatAccess(IIdent ident)
        {
            return IdentInfo.IsParaStatAccess(ident);
        }

        public bool IsProgrammingLanguageSTL(ProgrammingLanguage language)
        {
            return IdentInfo.IsProgrammingLanguageSTL(language);
        }

        public bool IsRefToAccess(IIdent ident)
        {
            return IdentInfo.IsRefToAccess(ident);
        }

        public bool IsStructuredType(TypeClass ot)
        {
            return IdentInfo.IsStructuredType(ot);
        }

        public bool IsTypeCastable(TypeClass src, TypeClass dest)
        {
            return IdentInfo.IsTypeCastable(src, dest);
        }

        public bool IsTypeQualifiedConstant(IIdent ident, TypeClass expectedType, bool isPlusTarget)
        {
            return IdentInfo.IsTypeQualifiedConstant(ident, expectedType, isPlusTarget);
        }

        /// <summary>
        /// identType is passed by ref, so IdentInfo sees the caller's incoming value and any type
        /// it writes lands directly in the caller's variable.
        /// </summary>
        public bool IsTypeQualifiedConstant(IIdent ident, TypeClass expectedType, bool isPlusTarget, ref TypeClass identType)
        {
            return IdentInfo.IsTypeQualifiedConstant(ident, expectedType, isPlusTarget, ref identType);
        }

        public bool IsTypeSafeAreaAccess(IIdent ident)
        {
            return IdentInfo.IsTypeSafeAreaAccess(ident);
        }

        /// <summary>
        /// Overload deciding from a parameter area rather than from an identifier.
        /// </summary>
        public bool IsTypeSafeAreaAccess(ParameterArea paramArea)
        {
            return IdentInfo.IsTypeSafeAreaAccess(paramArea);
        }

        public bool IsUnorderedType(TypeClass ot)
        {
            return IdentInfo.IsUnorderedType(ot);
        }

        public bool IsUnsignedType(TypeClass ot)
        {
            return IdentInfo.IsUnsignedType(ot);
        }

        public bool IsUntypedConstant(IIdent ident)
        {
            return IdentInfo.IsUntypedConstant(ident);
        }

        public bool IsUserType(TypeClass ot)
        {
            return IdentInfo.IsUserType(ot);
        }

        public TypeClass OrderedTypeFromType(TypeClass ot)
        {
            return IdentInfo.OrderedTypeFromType(ot);
        }

        public TypeClass SignedTypeFromType(TypeClass ot)
        {
            return IdentInfo.SignedTypeFromType(ot);
        }

        public Section TopSection(IInterfaceAccess interfaceAccess)
        {
            return IdentInfo.TopSection(interfaceAccess);
        }

        public bool TryGetXRefLocationFromIdent(IIdent ident, int netID, int uid, out CrossRefLocation crossRefLoacation)
        {
            return IdentInfo.TryGetXRefLocationFromIdent(ident, netID, uid, out crossRefLoacation);
        }

        public TypeClass TypeFromIdent(IIdent iid)
        {
            return IdentInfo.TypeFromIdent(iid);
        }

        /// <summary>
        /// Besides the identifier, the target flag and the gate exception rule are handed through,
        /// so the type reported for syntax checking can depend on both.
        /// </summary>
        public TypeClass TypeFromIdentForSyntaxCheck(IIdent iid, bool isPlusTarget, GateCheckExceptionRule gateException)
        {
            return IdentInfo.TypeFromIdentForSyntaxCheck(iid, isPlusTarget, gateException);
        }

        public TypeClass UnorderedTypeFromIdent(IIdent iid)
        {
            return IdentInfo.UnorderedTypeFromIdent(iid);
        }

        public TypeClass UnorderedTypeFromType(TypeClass ot)
        {
            return IdentInfo.UnorderedTypeFromType(ot);
        }

        public TypeClass UnsignedTypeFromIdent(IIdent iid)
        {
            return IdentInfo.UnsignedTypeFromIdent(iid);
        }

        public TypeClass UnsignedTypeFromType(TypeClass ot)
        {
            return IdentInfo.UnsignedTypeFromType(ot);
        }

        public OperandWidth WidthFromType(TypeClass ot)
        {
            return IdentInfo.WidthFromType(ot);
        }

        /// <summary>
        /// The only method with logic of its own: &amp;&amp; short-circuits, so a null identifier
        /// returns false without calling IdentManagerStaticHelper, while any non-null identifier
        /// returns the helper's answer.
        /// </summary>
        public bool IsTemporaryIdent(IIdent ident)
        {
            return ident != null && IdentManagerStaticHelper.IsTemporaryIdent(ident);
        }

        public TypeClass UnorderedTypeFromWidth(OperandWidth ow)
        {
            return IdentInfo.UnorderedTypeFromWidth(ow);
        }

        /// <summary>
        /// The array flag goes through unchanged together with the type class; how it changes the
        /// returned number is decided in IdentInfo.
        /// </summary>
        public int SimpleTypeToLowWordRid(TypeClass opType, bool isArray)
        {
            return IdentInfo.SimpleTypeToLowWordRid(opType, isArray);
        }

        public ISplSwType[] GetPlusTimerTypes(IIECPLObject iecplObject, bool isOperand)
        {
            return IdentInfo.GetPlusTimerTypes(iecplObject, isOperand);
        }

        public bool IsRefToMember(IMemberContainer member)
        {
            return IdentInfo.IsRefToMember(member);
        }

        /// <summary>
        /// Explicit interface implementation, callable only through an IIdentInfo reference; it
        /// forwards to IdentInfo.GetFBTObjectFromIdent, whose name differs from the interface
        /// member's.
        /// </summary>
        IIECPLObject IIdentInfo.GetFBTCoreObjectFromIdent(IIdent ident)
        {
            return IdentInfo.GetFBTObjectFromIdent(ident);
        }

        /// <summary>
        /// Like the other explicit implementations below, this member is hidden from callers
        /// holding the concrete class and is reached only through the interface.
        /// </summary>
        TypeClass IIdentInfo.ResolveTypeForIECCounterTimer(TypeClass opType)
        {
            return IdentInfo.ResolveTypeForIECCounterTimer(opType);
        }

        ISplSwType IIdentInfo.GetLowWordRidFromOperandSoftwareType(ISplSwType opType)
        {
            return IdentInfo.GetLowWordRidFromOperandSoftwareType(opType);
        }

        IIECPLObject IIdentInfo.GetPinExtendedTypeFBT(IInstruction genericInterface, ISplSwType swType)
        {
            return IdentInfo.GetPinExtendedTypeFBT(genericInterface, swType);
        }

        /// <summary>
        /// Returns the helper's ushort result unchanged, with no widening to int in this wrapper.
        /// </summary>
        ushort IIdentInfo.IecTimerCounterTypeRid(TypeClass type)
        {
            return IdentInfo.IecTimerCounterTypeRid(type);
        }

        /// <summary>
        /// Returns a list of type classes built by IdentInfo from the software type array; it is
        /// handed to the caller without copying.
        /// </summary>
        public IList<TypeClass> TransformIECTypes(ISplSwType[] sourceTypes)
        {
            return IdentInfo.TransformIECTypes(sourceTypes);
        }

        public bool IsStringType(TypeClass ot)
        {
            return IdentInfo.IsStringType(ot);
        }

        public TypeClass ConvertStringTypeForMove(IInitInfo initInfo)
        {
            return IdentInfo.ConvertStringTypeForMove(initInfo);
        }

        public TypeClass ConvertStringTypeForSMove(IInitInfo initInfo)
        {
            return IdentInfo.ConvertStringTypeForSMove(initInfo);
        }

        public ISplSwType GetOperandSoftwareTypeFromNavigatorBase(IMemberContainer member)
        {
            return IdentInfo.GetOperandSoftwareTypeFromNavigatorBase(member);
        }

        public bool IsTimeType(TypeClass ot)
        {
            return IdentInfo.IsTimeType(ot);
        }

        /// <summary>
        /// Second DataBlockNeedsUpdate overload, checking against the callee block and its
        /// interface info instead of an instruction.
        /// </summary>
        public bool DataBlockNeedsUpdate(IFBBlock callee, IBlockInterfaceInfo calleeBII, IDBBlock instanceDB)
        {
            return IdentInfo.DataBlockNeedsUpdate(callee, calleeBII, instanceDB);
        }

        /// <summary>
        /// The register mask and operand type both go to IdentInfo, which selects and returns the
        /// native register.
        /// </summary>
        public INativeRegister GetNativeRegister(IIdentManager identManager, RegisterMask registerMask, TypeClass operandType)
        {
            return IdentInfo.GetNativeRegister(identManager, registerMask, operandType);
        }

        public Section GetSectionFromIdent(IIdent ident, bool isPlusTarget, IList<ISplSwType> pinArray, bool isClassicCallBox)
        {
            return IdentInfo.GetSectionFromIdent(ident, isPlusTarget, pinArray, isClassicCallBox);
        }

        public bool BlockTypeHasInstance(IBlockInterfaceInfo blockInterfaceInfo)
        {
            return IdentInfo.BlockTypeHasInstance(blockInterfaceInfo);
        }

        public uint GetCalleeNumber(IBlockInterfaceInfo blockInterfaceInfo)
        {
            return IdentInfo.GetCalleeNumber(blockInterfaceInfo);
        }

        public uint ByteLengthFromUserTypeIdent(IIdent ident)
        {
            return IdentInfo.ByteLengthFromUserTypeIdent(ident);
        }

        public TypeClass SignedTypeFromIdent(IIdent iid)
        {
            return IdentInfo.SignedTypeFromIdent(iid);
        }

        #endregion

        /// <summary>
        /// Declared after the interface region as a public method; it forwards to IdentInfo.GetACCU
        /// with the given number.
        /// </summary>
        public INativeIdent GetACCU(IIdentManager identManager, int number)
        {
            return IdentInfo.GetACCU(identManager, number);
        }

        /// <summary>
        /// Try pattern: the bool tells whether the mask mapped to a register name, and the out
        /// value is whatever IdentInfo assigned.
        /// </summary>
        public bool TryGetRegisterNameFromRegisterMask(RegisterMask registerMask, out RegisterName registerName)
        {
            return IdentInfo.TryGetRegisterNameFromRegisterMask(registerMask, out registerName);
        }

        /// <summary>
        /// Forwards to ICCompileHelper, the only member here that takes an operand rather than an
        /// identifier or type.
        /// </summary>
        public bool IsOperandNULLConstant(IOperand operand)
        {
            return ICCompileHelper.IsOperandNULLConstant(operand);
        }

        public bool IsClassicAccess(IIdent ident)
        {
            return IdentInfo.IsClassicAccess(ident);
        }

        /// <summary>
        /// Explicit implementation returning nothing itself; both results travel back through the
        /// out parameters that IdentInfo.GetLocationInfo fills.
        /// </summary>
        void IIdentInfo.GetLocationInfo(IIdent ident, int compileUnitId, int uId, out CrossRefAccessKind usage, out int operation)
        {
            IdentInfo.GetLocationInfo(ident, compileUnitId, uId, out usage, out operation);
        }
    }
}
