using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;

/// <summary>
/// This interface plays the role of the composite element 
/// in the composite pattern
/// </summary>
public interface ICodeBlockExpectationDataElement
{
    /// <summary>
    /// Composite node: values and children are held separately, each with its own Has check.
    /// </summary>
    bool HasContent { get; }
    void AddChild(ICodeBlockExpectationDataElement childElement);
    IEnumerable<ICodeBlockExpectationDataElement> GetChildren();
    bool HasChildren { get; }
    bool HasValues { get; }
    IEnumerable<string> Values { get; }
    CodeBlockExpectationDataKind DataKind { get; }
    string Name { get; }
}
