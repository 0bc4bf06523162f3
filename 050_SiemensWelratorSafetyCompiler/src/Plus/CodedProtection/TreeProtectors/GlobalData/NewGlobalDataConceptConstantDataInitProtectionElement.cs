/*
 * Initialises a data member to a fixed constant, whatever value it would otherwise be given.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
  internal class NewGlobalDataConceptConstantDataInitProtectionElement : DataMemberInitProtectionElementBase
  {
    private readonly long m_Constant;

    public NewGlobalDataConceptConstantDataInitProtectionElement(ICodedTreeBSignatureResolver codedTreeBSignatureResolver, ICompileInterfaceMember dataMember, long constant)
      : base(codedTreeBSignatureResolver, dataMember)
    {
      this.m_Constant = constant;
    }

    /// <summary>
    /// The plain and pre-coded cases both return the stored constant unchanged; constant 7 gives 7
    /// for input 100. The coded library constant case is not overridden and keeps the base class
    /// behaviour.
    /// </summary>
    protected override long GetCodedForPlainValue(long value)
    {
      return this.m_Constant;
    }

    protected override long GetCodedForPreCodedValue(IBlockEvtalinble evtalinble, long value)
    {
      return this.m_Constant;
    }
  }
}
