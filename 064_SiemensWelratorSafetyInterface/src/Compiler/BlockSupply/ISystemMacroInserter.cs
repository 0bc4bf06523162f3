/*
 * Declares the operations that put generated code into instruction blocks, alongside the value
 * factory, F code block and parent block it exposes: calls, plain and coded moves, standard-to-F
 * conversions, FPI reads and writes, and macro lookup by id and type classes. Several come in
 * pairs of a void Insert method and a Get or Create method that returns the instruction, such as
 * InsertCodedMove and GetCodedMove, or InsertCallTo and CreateCallInstruction.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;

internal interface ISystemMacroInserter
{
    IInterfaceValueFactory Factory { get; }
    IFCodeBlock FobBlock { get; }
    IInstructionBlock ParentBlock { get; }
    IGenericInstruction CreateCallInstruction(ICallValue calledBlock, CallOrderInsertionMode callOrderInsertionMode);
    void InsertCallTo(ICallValue fBlock, CallOrderInsertionMode callOrderInsertionMode);
    void InsertPlainMove(IInterfaceValue source, IInterfaceValue destination);
    void InsertCodedMove(IInterfaceValue source, IInterfaceValue destination);
    void Insert(IMacroInstruction instruction);
    void InsertStandardToFConverter(IInterfaceValue plainInterfaceValue, IInterfaceValue codedInterfaceValue);
    void InsertReadFromTwoDWordsMacro(IInterfaceValue toLWord, IInterfaceValue fromLowDWord, IInterfaceValue fromHighDWord);
    IMacroInstruction GetCodedMove(IInterfaceValue source, IInterfaceValue destination);
    IMacroInstruction GetStandardToFConverterWithVke(IInterfaceValue plainInterfaceValue, IInterfaceValue codedInterfaceValue);
    IMacroInstruction GetPlainMove(IInterfaceValue source, IInterfaceValue destination);
    IGenericInstruction CreateCallMacroInstructionForFcOnly(IInstructionBlock callToBlock);
    IInstructionSection CreateInstructionSection(TreeSectionDefinition treeSectionDefinition);
    void InsertWriteToFpi(IValue bitOffset, IInterfaceValue valueOnBlock, Area area);
    void InsertReadFromFpi(IValue bitOffset, IInterfaceValue valueOnBlock, Area area);
    public IMacroInstruction LoadMacro(MacroLookupIds macroLookupIds, TypeClass srcType, TypeClass destClass);
    /// <summary>
    /// This overload takes only the plain value and returns the resulting interface value; by
    /// default it uses appendix "0", no anchor instruction and insertion before the anchor, whereas
    /// the other overload takes both values and returns the macro.
    /// </summary>
    IInterfaceValue GetStandardToFConverterWithVke(IInterfaceValue plainInterfaceValue, string vkeAppendix = "0", IMacroInstruction? position = null, InsertionPosition insertionPosition = InsertionPosition.Before);
    /// <summary>
    /// Constructs a VKE value.
    /// </summary>
    /// <param name="vkeAppendix">The identifier appended to the fixed VKE (e.g. "VKE0")</param>
    /// <param name="plainOperandType">The type of the plain operand or variable, which will be referenced by the VKE</param>
    /// <returns>A gencode level InterfaceValue representing the VKE</returns>
    IInterfaceValue GetVkeValue(string vkeAppendix, TypeClass plainOperandType);
}
