namespace Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature
{
    using System.Collections.Generic;

    /// <summary>
    /// A code block's expectations: per kind (F_In/F_Out) the data of each collector kind (050's CodeBlockExpectationData
    /// is this dictionary; 054's coded protection facade asks it by kind).
    /// </summary>
    public interface ICodeBlockExpectationData : IDictionary<CodeBlockExpectationKind, IDictionary<CodeBlockExpectationDataKind, ICodeBlockExpectationDataElement>>
    {
    }
}
