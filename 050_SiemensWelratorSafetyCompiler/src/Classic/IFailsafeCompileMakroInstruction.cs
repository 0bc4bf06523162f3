using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;


namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// The instructions within a sequence
    /// </summary>
    internal interface IFailsafeCompileMakroInstruction : IXmlSerializer
    {
        /// <summary>
        /// Gets the opcode of the instruction
        /// </summary>
        AwlOperator OpCode { get; }

        /// <summary>
        /// Determines whether we have a high code component
        /// </summary>
        bool IsHighComponent();

        /// <summary>
        /// Gets the AddInfo1 "Zeitwert" 
        /// </summary>
        int AddInfo1 { get; }

        /// <summary>
        /// Gets the AddInfo2 "Anzahl Instructions" 
        /// </summary>
        int AddInfo2 { get; }

        /// <summary>
        /// Gets the type of Param1 
        /// </summary>
        FCompileMakroParam Param1 { get; }

        /// <summary>
        /// Gets the type of Param2 
        /// </summary>
        FCompileMakroParam Param2 { get; }

        /// <summary>
        /// Gets the detail of Param1 
        /// </summary>
        string Detail1 { get; }

        /// <summary>
        /// Gets the detail of Param2
        /// </summary>
        string Detail2 { get; }

        /// <summary>
        /// Gets the datatype of the Light-Instruction
        /// </summary>
        TypeClass Datatype1 { get; }

        /// <summary>
        /// Gets the label of the instruction 
        /// </summary>
        string Label { get; }

        /// <summary>
        /// Gets the label index of the instruction 
        /// </summary>
        int LabelIndex { get; }

        /// <summary>
        /// Defines the processing "Sonderstandtreatment" of the instruction 
        /// </summary>
        Condition StatementCondition { get; }

        /// <summary>
        /// Defines whether macro is generic where the dynamic operator must be cloned
        /// </summary>
        bool GenericPart { set; get; }
    }
}
