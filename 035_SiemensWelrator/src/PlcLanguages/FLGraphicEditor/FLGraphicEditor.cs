/*
 * Declares the contracts of a graphical editor for PLC network logic. A logic holds subnetworks
 * and elements; elements expose input and output pins; a pin links to another pin or to an
 * operand. Every node can also reach back to its logic, its subnetwork and its message cell. A
 * factory creates connection rules for a given programming language, and these rules decide where
 * elements may be inserted, connected, replaced or dragged. A syntax check validates operands and
 * connections through request objects, whose settable members hold the outcome, and returns any
 * messages through out parameters.
 */
#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// Each concrete target family takes its own bit, so a set of targets is a bitwise or of
    /// members. Membership is tested with a mask, e.g. (t &amp; Plus) != 0. Undefined (0) matches
    /// no mask.
    /// </summary>
    [Flags]
    [SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
    [PublicUse]
    public enum FLGTargetType
    {
        Undefined = 0,
        Plus_1200_V1 = 0x01,
        Plus_1200_V2 = 0x02,
        Plus_1200_V3 = 0x04,
        Plus_1500 = 0x08,
        Classic_300 = 0x10,
        Classic_400 = 0x20,
        Simotion = 0x40,
        Plus_1200_V41 = 0x80,
        Plus_1200_V42 = 0x100,
        Plus_1200G2 = 0x200,
        /// <summary>
        /// Classic = 0x10 | 0x20 = 0x30.
        /// </summary>
        Classic = Classic_300 | Classic_400,
        /// <summary>
        /// Plus_1200 = 0x01 | 0x02 | 0x04 | 0x80 | 0x100 = 0x187. Plus_1200G2 (0x200) is left out
        /// here and is counted only under Plus.
        /// </summary>
        Plus_1200 = Plus_1200_V1 | Plus_1200_V2 | Plus_1200_V3 | Plus_1200_V41 | Plus_1200_V42,
        /// <summary>
        /// Plus = 0x187 | 0x08 | 0x200 = 0x38F. AllWelrator then adds Classic to give 0x3BF.
        /// </summary>
        Plus = Plus_1200 | Plus_1500 | Plus_1200G2,
        AllWelrator = Plus | Classic,
        /// <summary>
        /// All = 0x3BF | 0x40 = 0x3FF, which sets every single-target bit from 0x001 to 0x200.
        /// </summary>
        All = AllWelrator | Simotion
    }

    /// <summary>
    /// Describes a proposed link between two pins for a syntax check. Both pins are read-only, and
    /// Allow is the only member a checker can write back.
    /// </summary>
    [PublicUse]
    public interface ICheckConnection
    {
        bool Allow { get; set; }

        IFLGPin SourcePin { get; }

        IFLGPin DestinationPin { get; }
    }

    /// <summary>
    /// Request object for checking one operand. Text, Reason, TypeCheckType and Operand are
    /// read-only inputs. The settable members (validity, warning, new-symbol flag, symbol, absolute
    /// address, conversion, highlight ranges) let a check record its findings on the same instance.
    /// </summary>
    [PublicUse]
    public interface ICheckOperand
    {
        int RefId { get; set; }

        bool Valid { get; set; }

        bool Warning { get; set; }

        bool NewSymbol { get; set; }

        string Text { get; }

        string Symbol { get; set; }

        string Absolute { get; set; }

        string MissingIdentString { get; set; }

        ConversionType Conversion { get; set; }

        SyntaxCheckReason Reason { get; }

        TypeCheckType TypeCheckType { get; }

        IFLGOperand Operand { get; }

        IEnumerable<CharacterRange> Highlight { get; set; }

        /// <summary>
        /// Asks for the operand identified by uId in network netId to be checked again later,
        /// rather than checked right now.
        /// </summary>
        void EnqueueRecheck(int uId, int netId);
    }

    /// <summary>
    /// Editing rules for one programming language, reported by Language. Each query answers whether
    /// an edit is allowed, or filters a set of candidate pins down to those where it is allowed.
    /// </summary>
    [PublicUse]
    public interface IConnectionRules
    {
        ProgrammingLanguage Language { get; }

        IFLGPin[] GetPossibleClosePoints(IFLGPin sourcePin);

        IFLGPin[] CheckPinsForConnectionClose(IFLGPin sourcePin, IFLGPin[] pinsToCheck);

        bool CanConnect(IFLGPin sourcePin, IFLGObject destinationObject);

        IFLGPin[] CheckPinsForInsertionOfType(string typeToInsert, IFLGPin[] pinsToCheck);

        bool CanInsertTypeAtPosition(IFLGObject insertionPosition, int typeToInsert, bool isWireHighlighter = false);

        bool CanReplaceObject(IFLGObject tobeReplaced, IFLGElementTypeInfo elementInfo);

        /// <summary>
        /// This overload adds considerElementSet. The shorter overload leaves that choice to the
        /// implementation. In both, isWireHighlighter defaults to false.
        /// </summary>
        bool CanInsertTypeAtPosition(IFLGObject insertionPosition, bool considerElementSet, int typeToInsert, bool isWireHighlighter = false);

        DragDropEffects CanBeDragSource(IFLGObject[] flgObjects);

        bool CanRemoveConnection(IFLGPin pin);

        bool IsValidEndOfRung(IFLGPin pin);

        bool IsCriticalElementType(int typeId);

        int GetMostCriticalElementType(IList<IFLGObject> elements);

        /// <summary>
        /// start and end are passed by ref, so an implementation can swap in other objects as the
        /// real endpoints. The result tells whether the pair is usable.
        /// </summary>
        bool CorrectConnectionEndpoints(ref IFLGObject start, ref IFLGObject end);

        int IsElementOnLine(IFLGObject start, IFLGObject search);

        void UpdateReadOnly(bool newvalue);
    }

    [PublicUse]
    public interface IConnectionRulesFactory
    {
        /// <summary>
        /// Builds the rules for one language. The container parameter passes a factory along, so
        /// the created rules can obtain rules for other languages too. SupportedLanguages lists the
        /// languages that Create handles.
        /// </summary>
        IConnectionRules Create(ProgrammingLanguage language, IFLGLogic logic, IConnectionRulesFactory container);
        IEnumerable<ProgrammingLanguage> SupportedLanguages { get; }
    }

    [PublicUse]
    public interface IFLGCallReference : IFLGDynamicBox, IFLGElement, IFLGObject, IServiceProvider
    {
        /// <summary>
        /// Maps a pin of this call box to its position among the box's pins.
        /// </summary>
        int GetPinIndex(IFLGPin pin);
    }

    [PublicUse]
    public interface IFLGComment : IFLGObject, IServiceProvider
    {
        string DisplayString { get; }

        int UId { get; }
    }

    [PublicUse]
    public interface IFLGContextInformation
    {
        IIdentification Identification { get; }

        IFLGOperand Operand { get; }

        IFLGPin Pin { get; }

        IFLGElement Element { get; }

        FLGContextType Context { get; }
    }

    [PublicUse]
    public interface IFLGDynamicBox : IFLGElement, IFLGObject, IServiceProvider
    {
        bool IsValid { get; set; }

        int RefId { get; }
    }

    [PublicUse]
    public interface IFLGElement : IFLGObject, IServiceProvider
    {
        int UId { get; }

        string GateName { get; }

        string Name { get; }

        string InternationalName { get; }

        TypeDescription[] Types { get; }

        OperationDescription[] Operations { get; }

        int TypeId { get; }

        BaseType BaseTypeId { get; }

        IFLGPin[] Inputs { get; }

        IFLGComment FLGComment { get; }

        IFLGPin[] Outputs { get; }

        IFLGPin Instance { get; }

        IFLGOperand Operator { get; }

        /// <summary>
        /// Looks up one of the element's pins by its name string.
        /// </summary>
        IFLGPin this[string name] { get; }

        string EquationString { get; }

        bool HasVisibleDataTypeFacades();
    }

    [PublicUse]
    public interface IFLGElementTypeInfo
    {
        BaseType BaseTypeId { get; }

        int TypeId { get; }

        string Gate { get; }

        string Name { get; }

        string IntName { get; }

        bool IsReadOnly { get; }

        InstructionType InstructionType { get; }

        int CountInNetwork { get; }

        bool HasBooleanInput(ProgrammingLanguage programmingLanguage, FLGTargetType targetType);

        bool HasBooleanOutput(ProgrammingLanguage programmingLanguage, FLGTargetType targetType);

        bool HasConnectableInput(ProgrammingLanguage programmingLanguage, FLGTargetType targetType);

        bool HasLineIn(ProgrammingLanguage programmingLanguage, FLGTargetType targetType);

        bool HasLineOut(ProgrammingLanguage programmingLanguage, FLGTargetType targetType);
    }

    /// <summary>
    /// Enumerates all known element types. It also converts both ways between the numeric type id
    /// and the string id, and resolves either id to the full type info.
    /// </summary>
    [PublicUse]
    public interface IFLGElementTypeInfoProvider : IEnumerable<IFLGElementTypeInfo>
    {
        IFLGElementTypeInfo GetElementTypeInfoByTypeId(int typeId);

        IFLGElementTypeInfo GetElementTypeInfoByStringId(string stringId);

        string GetStringIdByTypeId(int typeId);

        int GetTypeIdByStringId(string stringId);
    }

    [PublicUse]
    public interface IFLGLogic
    {
        IFLGSubNetwork[] SubNetworks { get; }

        IFLGElement[] GetElements();

        ProgrammingLanguage ProgrammingLanguage { get; set; }

        Siemens.Automation.DomainModel.Mnemonic MnemonicMode { get; set; }

        void CreateElementSubSet(string host, string subType, string targetContext);

        void CreateElementSubSet(string host, string subType, IEnumerable<string> targetContexts);
    }

    /// <summary>
    /// Root of every editor node. Component and SubNetwork let any object find its containing logic
    /// and network, and MessageCell carries the messages attached to the node.
    /// </summary>
    [PublicUse]
    public interface IFLGObject : IServiceProvider
    {
        IFLGLogic Component { get; }

        IFLGSubNetwork SubNetwork { get; }

        IMessageCell MessageCell { get; }
    }

    [PublicUse]
    public interface IFLGOperand : IFLGObject, IServiceProvider
    {
        int UId { get; }

        int RefId { get; }

        OperandState State { get; }

        bool IsValid { get; }

        bool IsNewSymbol { get; }

        string Symbol { get; }

        string Absolute { get; }

        int CommentId { get; }

        IFLGPin Pin { get; }

        IFLGElement OwningGate { get; }
    }

    [PublicUse]
    public interface IFLGPin : IFLGObject, IServiceProvider
    {
        Section Section { get; }

        string Name { get; }

        string RawName { get; }

        string FormalName { get; }

        int UId { get; }

        bool IsRequired { get; }

        bool IsConnectable { get; }

        bool IsEdgeDriven { get; }

        PinSpecifiers Specifier { get; }

        string DataType { get; }

        bool IsConnected { get; }

        bool IsNegated { get; }

        /// <summary>
        /// The pin at the far end of this pin's wire. Together with Owner and Operand, it lets code
        /// walk the network from pin to pin and from pin to element.
        /// </summary>
        IFLGPin Connection { get; }

        IFLGOperand Operand { get; }

        IFLGElement Owner { get; }
    }

    [PublicUse]
    public interface IFLGSubNetwork : IFLGObject, IServiceProvider
    {
        IFLGElement StartElement { get; }

        int Index { get; }
    }

    /// <summary>
    /// Extends the block syntax check with editor-level checks. The Try methods return success as a
    /// bool and hand back any message cell through an out parameter.
    /// </summary>
    [PublicUse]
    public interface IFLGSyntaxCheck : IBlockSyntaxCheck
    {
        bool TryCheckOperand(IIdentification supportIdentification, ICheckOperand checkOperand, out IMessageCell messageCell);

        bool TryCheckConnection(IIdentification supportIdentification, ICheckConnection checkCon, out IMessageCell messageCell);

        bool TryGetNames(IIdentification supportIdentification, int refId, out string symbolicName, out string absoluteName, out bool operandFound);

        bool TryGetPinTypes(IIdentification supportIdentification, ICheckOperand checkPin, out DataTypeConversionTypeTuple[] pinTypes);

        string[] GetPossibleTypes(string name, int refId, string otherTypeName, string otherType, string[] allTypes);

        string[] GetPossibleTypes(string gate, int refId, string[] allTypes);

        bool TryCheckEmptyOperand(IIdentification supportIdentification, ICheckOperand checkOperand, out IMessageCell messageCell);

        /// <summary>
        /// Asks whether a variable pin group named name on owner may grow or shrink from
        /// currentValue pins to newValue pins.
        /// </summary>
        bool CanChangeCardinality(IFLGElement owner, string name, int currentValue, int newValue);

        bool IsCodedFailsafeBlockOrLibWriterMode();
    }

    [PublicUse]
    public enum InstructionType
    {
        Internal,
        Call,
        Polymorphic,
        // A call of a function, as the safety editors' position checker (055) names it (a value of its own).
        Function
    }

    [Flags]
    [PublicUse]
    public enum OperandState
    {
        /// <summary>
        /// The four lowest members each hold one bit: Valid 0x01, NewSymbol 0x02, Link 0x04 and
        /// Warning 0x08.
        /// </summary>
        None = 0x00,
        Valid = 0x01,
        NewSymbol = 0x02,
        Link = 0x04,
        Warning = 0x08,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Error = 9,
        IdentErrorFlag = 10,
        Ignore = 11,
        Normal = 12,
        NotAssigned = 13,
        Ok = 14,
        Uninitialized = 15,
        Unknown = 16,
        UnknownNameError = 17,
        Write = 18,
    }

    [Flags]
    [SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
    [PublicUse]
    public enum PinSpecifiers
    {
        Undef = 0x00,
        Instance = 0x01,
        In = 0x02,
        Out = 0x04,
        InOut = 0x08,
        LineIn = 0x10,
        LineOut = 0x20,
        Operator = 0x40,
        /// <summary>
        /// AllGatePins = 0x01 | 0x02 | 0x04 | 0x08 | 0x10 | 0x20 | 0x40 = 0x7F, covering every role
        /// from Instance to Operator.
        /// </summary>
        AllGatePins = Instance | In | Out | InOut | LineIn | LineOut | Operator,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        BOOL_OUT = 128,
        DefinableFlag = 129,
        Enable = 130,
        EnableOut = 131,
        In_out = 132,
        Input = 133,
        Output = 134,
        RawNameUnknown = 135,
        Read = 136,
        Type = 137,
        Value = 138,
        Write = 139,
        ei = 140,
        // The enable pins as the safety editors' LAD position checker (055) names them, and an unconnected pin.
        DirectSpecifier_EN = Enable,
        DirectSpecifier_ENO = EnableOut,
        Unconnected = 141,
    }

    /// <summary>
    /// Undefined is 0, and Normal and Hard take the implicit values 1 and 2.
    /// </summary>
    [PublicUse]
    public enum TypeCheckType
    {
        Undefined = 0,
        Normal,
        Hard,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Iec = 3,
        None = 4,
        Strong = 5,
        Weak = 6,
    }
}
