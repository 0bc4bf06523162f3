/*
 * Initialises a data member by adding the B-signature init value given at construction.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
  internal class NewGlobalDataConceptDataMemberInitProtectionElement : DataMemberInitProtectionElementBase
  {
    private readonly long m_BSignatureInitValue;

    public NewGlobalDataConceptDataMemberInitProtectionElement(ICodedTreeBSignatureResolver codedTreeBSignatureResolver, ICompileInterfaceMember dataMember, long bSignatureInitValue)
      : base(codedTreeBSignatureResolver, dataMember)
    {
      this.m_BSignatureInitValue = bSignatureInitValue;
    }

    /// <summary>
    /// Plain values and coded library constants both just gain the init value: value 5 with init
    /// value 7 gives 12.
    /// </summary>
    protected override long GetCodedForPlainValue(long value)
    {
      return value + this.m_BSignatureInitValue;
    }

    protected override long GetCodedForCodedLibConstant(long value)
    {
      return value + this.m_BSignatureInitValue;
    }

    /// <summary>
    /// A pre-coded value already carries the member's current B-signature in the code block, so
    /// that is removed before the init value is added: value 1000, current B-signature 40 and init
    /// value 7 give 967.
    /// </summary>
    protected override long GetCodedForPreCodedValue(IBlockEvtalinble evtalinble, long value)
    {
      long bsignatureValue = this.CodedTreeBSignatureResolver.GetCurrentBOf(this.DataMember, evtalinble.CodeBlock).BSignatureValue;
      return value - bsignatureValue + this.m_BSignatureInitValue;
    }
  }
}
