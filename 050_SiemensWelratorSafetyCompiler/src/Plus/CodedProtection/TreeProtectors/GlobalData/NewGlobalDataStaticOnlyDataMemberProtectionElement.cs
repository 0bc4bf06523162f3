/*
 * Initialises a data member from its own B-signature and an instance B-signature.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
  internal class NewGlobalDataStaticOnlyDataMemberProtectionElement : DataMemberInitProtectionElementBase
  {
    private readonly long m_Bsignature;
    private readonly long m_InstanceBsignature;

    public NewGlobalDataStaticOnlyDataMemberProtectionElement(ICodedTreeBSignatureResolver codedTreeBSignatureResolver, ICompileInterfaceMember dataMember, long bsignature, long instanceBsignature)
      : base(codedTreeBSignatureResolver, dataMember)
    {
      this.m_Bsignature = bsignature;
      this.m_InstanceBsignature = instanceBsignature;
    }

    /// <summary>
    /// A plain value gains both signatures: value 5, B-signature 10 and instance B-signature 3 give
    /// 18.
    /// </summary>
    protected override long GetCodedForPlainValue(long value)
    {
      return value + this.m_Bsignature + this.m_InstanceBsignature;
    }

    /// <summary>
    /// Coded library constants and pre-coded values gain only the instance B-signature; a pre-coded
    /// 15 with instance B-signature 3 gives 18, and the evtalinble is not used.
    /// </summary>
    protected override long GetCodedForCodedLibConstant(long value)
    {
      return value + this.m_InstanceBsignature;
    }

    protected override long GetCodedForPreCodedValue(IBlockEvtalinble evtalinble, long value)
    {
      return value + this.m_InstanceBsignature;
    }
  }
}
