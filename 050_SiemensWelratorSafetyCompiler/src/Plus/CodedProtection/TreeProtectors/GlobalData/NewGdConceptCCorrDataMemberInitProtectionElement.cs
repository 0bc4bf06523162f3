/*
 * Initialises a CCorr data member with a fixed value supplied at construction.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
  internal class NewGdConceptCCorrDataMemberInitProtectionElement : DataMemberInitProtectionElementBase
  {
    private readonly long m_Value;

    public NewGdConceptCCorrDataMemberInitProtectionElement(ICodedTreeBSignatureResolver codedTreeBSignatureResolver, ICompileInterfaceMember dataMember, long value)
      : base(codedTreeBSignatureResolver, dataMember)
    {
      this.m_Value = value;
    }

    /// <summary>
    /// Both the evtalinble and the pre-coded input are ignored; built with value 42, it returns 42
    /// whatever it is passed. Only the pre-coded case is overridden here.
    /// </summary>
    protected override long GetCodedForPreCodedValue(IBlockEvtalinble evtalinble, long value)
    {
      return this.m_Value;
    }
  }
}
