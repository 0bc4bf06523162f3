using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

/// <summary>
/// This interface abstracts the writing of the cover variable
/// differences between scci and gencode
/// according to differences in the write property of the variable
/// </summary>
internal interface ICoverVariableInitialize
{
    /// <summary>
    /// initialize a coder variable with the constant generated from the given variable name
    /// </summary>
    /// <param name="plainValue">generated constant number</param>
    /// <param name="codedDataMember">coder variable to be initialized</param>
    void InitializePreCodedVariable(long plainValue, ICompileInterfaceMember codedDataMember);
}
