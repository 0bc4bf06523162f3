/*
 * Declares queries the block logic compiler makes about identifiers and operand types: mapping an
 * IIdent or TypeClass to related types, widths and bit lengths, classifying idents, types and
 * operands, and obtaining native pointers, slots, registers and constants. Many queries come as
 * overload pairs that start from an IIdent or from a TypeClass, or that add out, ref or optional
 * parameters. Every method returning an INativeIdent, INativeRegister or IConstant takes the ident
 * manager as an argument on each call. Results come back through return values, out parameters
 * and, for one IsTypeQualifiedConstant overload, a ref parameter.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler {
    using System;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using DOLExternalIdent = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using IdentManagerWorkflow = Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using NativeLocations = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location;
    using PLInterface = Siemens.Welrator.PlcLanguages.PLInterface;

    /// <summary>
    /// Every implementing class must supply all of these members, so adding a member here breaks
    /// each implementation until it adds that member too.
    /// </summary>
    public interface IIdentInfo {
        /// <summary>
        /// Six get-only string properties: callers can read them through this interface but never
        /// assign them, and their values come from the implementation.
        /// </summary>
        string sIECQ { get; }
        string sIECTimerElapsed { get; }
        string sIECCounterQ_Up { get; }
        string sIECCounterQ_Down { get; }
        string sIECTimerPreset { get; }
        string sIECCounterCountValue { get; }

        /// <summary>
        /// The ...TypeFromIdent methods here and below start from an IIdent and the ...TypeFromType
        /// methods start from a TypeClass; both kinds return a TypeClass.
        /// </summary>
        TypeClass TypeFromIdent(DOLExternalIdent.IIdent iid);

        TypeClass UnsignedTypeFromType(TypeClass ot);

        TypeClass SignedTypeFromType(TypeClass ot);

        bool IsCharInString(DOLExternalIdent.IIdent ident);

        TypeClass UnsignedTypeFromIdent(DOLExternalIdent.IIdent iid);

        TypeClass UnorderedTypeFromType(TypeClass ot);

        /// <summary>
        /// WidthFromType maps a TypeClass to an OperandWidth, and BitLength has overloads for both
        /// a TypeClass and an OperandWidth.
        /// </summary>
        DOLExternalIdent.OperandWidth WidthFromType(TypeClass ot);

        bool IsUntypedConstant(DOLExternalIdent.IIdent ident);

        bool IsAnyReal(TypeClass ot);

        bool IsStructuredType(TypeClass ot);

        TypeClass BaseTypeFromIdent(DOLExternalIdent.IIdent iid);

        bool IsIECTimerElapsed(DOLExternalIdent.IIdent ident);

        TypeClass UnorderedTypeFromIdent(DOLExternalIdent.IIdent iid);

        TypeClass OrderedTypeFromType(TypeClass ot);

        /// <summary>
        /// Three out values come back alongside the bool; C# requires an implementation to assign
        /// every out parameter before returning, so callers receive values even when the result is
        /// false.
        /// </summary>
        bool GetArrayInfo(
            IdentManagerWorkflow.IIdentManager identmanager,
            DOLExternalIdent.IIdent ident,
            out int normalizedIndexOfElement,
            out int arrayBitSize,
            out int lowerbound);

        /// <summary>
        /// Same query without the lower bound, for callers that have no use for it.
        /// </summary>
        bool GetArrayInfo(
            IdentManagerWorkflow.IIdentManager identmanager,
            DOLExternalIdent.IIdent ident,
            out int normalizedIndexOfElement,
            out int arrayBitSize);

        /// <summary>
        /// The ident manager is passed into this and the following native-ident methods rather than
        /// exposed as a member, so callers must have a manager at hand for each call.
        /// </summary>
        DOLExternalIdent.INativeIdent GetLocalPtr(IdentManagerWorkflow.IIdentManager identManager);

        /// <summary>
        /// Overload taking an extra int number; the shorter form leaves that value to the
        /// implementation.
        /// </summary>
        DOLExternalIdent.INativeIdent GetLocalPtr(IdentManagerWorkflow.IIdentManager identManager, int number);

        DOLExternalIdent.INativeIdent GetBlockPtr(IdentManagerWorkflow.IIdentManager identManager, int ptrNumber);

        DOLExternalIdent.ISimaticStorage GetTempMemberAccess(DOLExternalIdent.IIdent ident, string member);

        /// <summary>
        /// A local slot can be requested either by operand TypeClass or by a NativeLocations value.
        /// </summary>
        DOLExternalIdent.INativeIdent GetLocalSlot(IdentManagerWorkflow.IIdentManager identManager, TypeClass operandType);

        DOLExternalIdent.INativeIdent GetLocalSlot(IdentManagerWorkflow.IIdentManager identManager, NativeLocations nativeLocation);

        bool IsParaStatAccess(DOLExternalIdent.IIdent ident);

        Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section TopSection(DOLExternalIdent.IInterfaceAccess interfaceAccess);

        int GetConstantStringLength(Siemens.Welrator.PlcLanguages.PLInterface.IInitInfo initInfo);

        /// <summary>
        /// Both overloads return a type name string; they differ only in whether the pin types
        /// arrive as ISplSwType or as TypeClass arrays.
        /// </summary>
        string GetTypeNameFromPinTypeArray(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[] typeArray);

        string GetTypeNameFromPinTypeArray(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] typeArray);

        bool IsNameEqual(string name1, string name2);

        string GetTypeNameFormalSideArray(
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[] pinTypeArray,
            TypeClass expectedType);

        /// <summary>
        /// Default argument values are bound at the call site from the type the call goes through,
        /// so a caller using IIdentInfo passes null here even if an implementation declares a
        /// different default.
        /// </summary>
        string GetTypeNameFromIdentForSyntaxCheck(
            DOLExternalIdent.IIdent iid,
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberContainer member = null);

        /// <summary>
        /// gateException defaults to GateCheckExceptionRule.None, and the same call-site binding of
        /// defaults applies.
        /// </summary>
        TypeClass TypeFromIdentForSyntaxCheck(
            DOLExternalIdent.IIdent iid,
            bool isPlusTarget,
            PLInterface.GateCheckExceptionRule gateException = PLInterface.GateCheckExceptionRule.None);

        bool IsFBParaStatAccess(DOLExternalIdent.IInterfaceAccess interfaceAccess);

        bool IsFCParaAccess(DOLExternalIdent.IInterfaceAccess interfaceAccess);

        bool CheckIsStringChar(DOLExternalIdent.IIdent ident);

        bool IsNotExtensibleType(DOLExternalIdent.IIdent iid, TypeClass ot);

        bool IsNotExtensibleType(TypeClass ot);

        bool IsUnsignedType(TypeClass ot);

        bool IsIntType(TypeClass ot);

        /// <summary>
        /// The second overload adds a ref TypeClass, which the caller must initialize before the
        /// call and which the implementation may overwrite, so its value afterwards can differ from
        /// what was passed in.
        /// </summary>
        bool IsTypeQualifiedConstant(
            DOLExternalIdent.IIdent ident,
            TypeClass expectedType,
            bool isPlusTarget);

        bool IsTypeQualifiedConstant(
            DOLExternalIdent.IIdent ident,
            TypeClass expectedType,
            bool isPlusTarget,
            ref TypeClass identType);

        bool IsRefToAccess(DOLExternalIdent.IIdent ident);

        DOLExternalIdent.SimpleAccessModifier GetAccessModifierFromIdent(DOLExternalIdent.IIdent ident);

        DOLExternalIdent.OperandRange GetOperandRangeFromIdent(DOLExternalIdent.IIdent ident);

        bool IsUserType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass ot);

        TypeClass GetExpectedTypeFromArray(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[] array);

        bool IsGateMoveOrFillBlock(Siemens.Welrator.PlcLanguages.PLInterface.GateCheckExceptionRule gateException);

        bool IsUnorderedType(TypeClass ot);

        /// <summary>
        /// pinTypeArray is an untyped System.Array, so the signature accepts any array, unlike the
        /// typed ISplSwType[] parameters elsewhere in this interface.
        /// </summary>
        bool CheckHWDataType(TypeClass identType, Array pinTypeArray);

        int BitLength(TypeClass ot);

        int BitLength(DOLExternalIdent.OperandWidth width);

        bool CompareBitSize(int identBitSize, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[] pinTypeArray);

        /// <summary>
        /// This overload takes an IBaseIdentManager from the DOLExternal workflow namespace, not
        /// the DOLInternal IIdentManager used elsewhere; the next overload takes no manager at all.
        /// </summary>
        TypeClass GetCalleeType(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IBaseIdentManager identManager, DOLExternalIdent.IBlockInterfaceInfo blockInterfaceInfo);

        TypeClass GetCalleeType(DOLExternalIdent.IBlockInterfaceInfo blockInterfaceInfo);

        int GetCalleeTypeRidNumber(IdentManagerWorkflow.IIdentManager identManager, DOLExternalIdent.IBlockInterfaceInfo blockInterfaceInfo);

        Guid GetVersionGuidFromIdent(DOLExternalIdent.IIdent ident);

        bool IsIntOrUnsignedIntOrUnorderedType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass operandType);

        bool CheckIsPLC1200Version41OrLater(IIECPLObject iecplObject);

        bool CheckLanguageLevel(
            IIECPLObject codeBlock,
            Siemens.Welrator.Lang.Platform.DOLInternal.PlcLanguageLevel expectedLanguageLevel);

        bool IsDBAnyOnFBTSupported(IIECPLObject codeBlock);

        bool IsDBAnyOnFBTSupported(IIECPLObject codeBlock, IIECPLObject pinTypeBlock);

        bool IsTypeSafeAreaAccess(Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea paramArea);

        bool IsTypeSafeAreaAccess(DOLExternalIdent.IIdent ident);

        bool IsIdentMultiInstance(DOLExternalIdent.IIdent ident);

        bool IsGateCallBox(Siemens.Welrator.PlcLanguages.PLInterface.GateCheckExceptionRule gateException);

        /// <summary>
        /// A constant can be built from a TypeClass with an OperandWidth and a long value, or from
        /// a TypeClass and a string value.
        /// </summary>
        DOLExternalIdent.IConstant GetConstant(IdentManagerWorkflow.IIdentManager identManager, TypeClass type, DOLExternalIdent.OperandWidth width, long constLWord);

        DOLExternalIdent.IConstant GetConstant(IdentManagerWorkflow.IIdentManager identManager, TypeClass type, string value);

        bool IsTypeCastable(TypeClass src, TypeClass dest);

        bool IsProgrammingLanguageSTL(Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language);

        /// <summary>
        /// The same cross-reference lookup in two shapes: a bool with an out location, or a
        /// nullable location returned directly.
        /// </summary>
        bool TryGetXRefLocationFromIdent(DOLExternalIdent.IIdent ident, int netID, int uid, out Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation crossRefLocation);

        Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation? GetXRefLocationFromIdent(DOLExternalIdent.IIdent ident, int netID, int uid);

        /// <summary>
        /// An instance DB is checked either against an instruction or against an FB callee together
        /// with its block interface info.
        /// </summary>
        bool DataBlockNeedsUpdate(DOLExternalIdent.IInstruction instruction, DOLExternalIdent.IDBBlock instanceDB);

        bool DataBlockNeedsUpdate(DOLExternalIdent.IFBBlock callee, DOLExternalIdent.IBlockInterfaceInfo calleeBII, DOLExternalIdent.IDBBlock instanceDB);

        bool IsTemporaryIdent(DOLExternalIdent.IIdent ident);

        TypeClass UnorderedTypeFromWidth(DOLExternalIdent.OperandWidth ow);

        /// <summary>
        /// isArray defaults to false, bound at the call site like the other defaults.
        /// </summary>
        int SimpleTypeToLowWordRid(TypeClass opType, bool isArray = false);

        ISplSwType[] GetPlusTimerTypes(IIECPLObject iecplObject, bool isOperand);

        bool IsRefToMember(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberContainer member);

        IIECPLObject GetFBTCoreObjectFromIdent(DOLExternalIdent.IIdent ident);

        TypeClass ResolveTypeForIECCounterTimer(TypeClass opType);

        ISplSwType GetLowWordRidFromOperandSoftwareType(ISplSwType opType);

        IIECPLObject GetPinExtendedTypeFBT(DOLExternalIdent.IInstruction genericInterface, ISplSwType swType);

        /// <summary>
        /// Returns a ushort, whereas SimpleTypeToLowWordRid returns an int.
        /// </summary>
        ushort IecTimerCounterTypeRid(TypeClass type);

        System.Collections.Generic.IList<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass> TransformIECTypes(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[] sourceTypes);

        bool IsStringType(TypeClass ot);

        TypeClass ConvertStringTypeForMove(Siemens.Welrator.PlcLanguages.PLInterface.IInitInfo initInfo);

        TypeClass ConvertStringTypeForSMove(Siemens.Welrator.PlcLanguages.PLInterface.IInitInfo initInfo);

        ISplSwType GetOperandSoftwareTypeFromNavigatorBase(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberContainer member);

        bool IsTimeType(TypeClass ot);

        /// <summary>
        /// A native register is requested from a RegisterMask together with an operand type;
        /// TryGetRegisterNameFromRegisterMask below maps a mask to a RegisterName through an out
        /// parameter instead.
        /// </summary>
        DOLExternalIdent.INativeRegister GetNativeRegister(
            IdentManagerWorkflow.IIdentManager identManager,
            PLInterface.PLDebug.RegisterMask registerMask,
            TypeClass operandType);

        Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section GetSectionFromIdent(
            DOLExternalIdent.IIdent ident,
            bool isPlusTarget,
            System.Collections.Generic.IList<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType> pinArray,
            bool isClassicCallBox);

        bool BlockTypeHasInstance(DOLExternalIdent.IBlockInterfaceInfo blockInterfaceInfo);

        uint GetCalleeNumber(DOLExternalIdent.IBlockInterfaceInfo blockInterfaceInfo);

        uint ByteLengthFromUserTypeIdent(DOLExternalIdent.IIdent ident);

        TypeClass SignedTypeFromIdent(DOLExternalIdent.IIdent iid);

        DOLExternalIdent.INativeIdent GetACCU(IdentManagerWorkflow.IIdentManager identManager, int number);

        bool TryGetRegisterNameFromRegisterMask(PLInterface.PLDebug.RegisterMask registerMask, out DOLExternalIdent.RegisterName registerName);

        bool IsOperandNULLConstant(DOLExternalIdent.IOperand operand);

        bool IsClassicAccess(DOLExternalIdent.IIdent ident);

        /// <summary>
        /// Returns nothing: usage and operation come back only through out parameters, which C#
        /// requires the implementation to assign.
        /// </summary>
        void GetLocationInfo(DOLExternalIdent.IIdent ident, int compileUnitId, int uId, out Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind usage, out int operation);
    }
}
