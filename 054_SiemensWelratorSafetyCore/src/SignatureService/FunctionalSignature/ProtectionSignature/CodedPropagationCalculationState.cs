/*
 * Holds the running integer signature for one coded instruction block while a visitor walks it.
 * StartBlock seeds the block value and a basic-block factor of 3, and each basic-block init
 * triples that factor. A cluster is opened and later closed, and its value is multiplied into the
 * block value; simple propagations add to the block value directly. A cluster value of -1 means no
 * cluster is open, and a block value of -1 marks an invalidated signature.
 */
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProtectionSignature
{
  [SuppressMessage("Microsoft.Design", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Instantiated via IOC")]
  internal class CodedPropagationCalculationState : ICodedPropagationCalculationState
  {
    private int m_ClusterSignatureValue = -1;
    private int m_BasicBlockSignatureValue = -1;

    public int BlockSignatureValue { get; private set; }

    public bool ClusterIsOpen
    {
      get
      {
        return !(m_ClusterSignatureValue == -1);
      }
    }

    public void MultiplyBasicBlock()
    {
      m_BasicBlockSignatureValue = m_BasicBlockSignatureValue * 3;
    }

    public void StartBlock()
    {
      // Worked example: after StartBlock, SetClusterOpen gives a cluster of 50023*3 = 150069 and
      // AddClusterClosed adds 26053*3 = 78159, for 228228. MultiplyClusterOnBlock then sets the
      // block value to 96181 times 228228.
      BlockSignatureValue = 96181;
      m_BasicBlockSignatureValue = 3;
      ResetClusterSignatureValue();
    }

    public void InvalidateBlockSignature()
    {
      BlockSignatureValue = -1;
    }

    public void AddClusterClosed()
    {
      m_ClusterSignatureValue += 26053 * m_BasicBlockSignatureValue;
    }

    public void MultiplyClusterOnBlock()
    {
      BlockSignatureValue = BlockSignatureValue * m_ClusterSignatureValue;
    }

    public void SetClusterOpen()
    {
      m_ClusterSignatureValue = 50023 * m_BasicBlockSignatureValue;
    }

    public void ResetClusterSignatureValue()
    {
      m_ClusterSignatureValue = -1;
    }

    public void AddSimplePropagation()
    {
      BlockSignatureValue += 19991 * m_BasicBlockSignatureValue;
    }
  }
}
