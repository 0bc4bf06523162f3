/*
 * Keeps the current state for a dynamize block detector: a user variable state and a map from
 * variables to B-signature assigner descriptions, both built by the coded tree factory.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Dynamization
{
  internal class DynamizeBlockDetectorData : CommonDetectorData, IDynamizeBlockDetectorData, ICommonDetectorData
  {
    private readonly ICodedTreeFactory m_CodedTreeFactory;

    public IUserVariableState UserVariableState { get; private set; }

    public IVariableToBSignatureAssignerDescriptionMap VariableToBSignatureAssignerDescriptionMap { get; }

    public DynamizeBlockDetectorData(ICodedTreeFactory codedTreeFactory)
    {
      if (codedTreeFactory == null)
        throw new ArgumentNullException("codedTreeFactory");
      this.m_CodedTreeFactory = codedTreeFactory;
      // The map is created only once; each reset clears this same instance.
      this.VariableToBSignatureAssignerDescriptionMap = codedTreeFactory.CreateVariableToBSignatureAssignerDescriptionMap();
    }

    protected override void OnResetCurrents()
    {
      // Each reset replaces the user variable state with a new instance from the factory.
      this.UserVariableState = this.m_CodedTreeFactory.CreateUserVariableState();
      this.VariableToBSignatureAssignerDescriptionMap.Reset();
    }
  }
}
