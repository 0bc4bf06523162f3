/*
 * Operand context for plain calls that carries the parent node info and a list of local converter
 * variables, which output resolution appends to. The list is created only on first access, and
 * HasCreatedLocalConverters checks for entries without forcing that creation.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
  using System.Collections.Generic;
  using System.Linq;
  using Entities.Components;
  using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
  using IFNodeInfo = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components.IFNodeInfo;

  internal class PlainOperandContext : OperandContext<IFNode>, IPlainOperandContext
  {
    /// <summary>
    /// Gets the info of the parent node.
    /// </summary>
    public IFNodeInfo ParentNodeInfo { get; }

    public IList<Variable<IFNode>> CreatedLocalConverters
    {
      get
      {
        // Reading this property always allocates an empty list if none exists yet, so presence
        // checks should go through HasCreatedLocalConverters instead.
        return this.m_CreatedLocalConverters ?? (this.m_CreatedLocalConverters = new List<Variable<IFNode>>());
      }
    }

    public bool HasCreatedLocalConverters
    {
      get { return this.m_CreatedLocalConverters != null && this.m_CreatedLocalConverters.Any(); }
    }

    private IList<Variable<IFNode>> m_CreatedLocalConverters;

    public PlainOperandContext(IEnumerable<IFNode> operands, IFNodeInfo parentNodeInfo)
      : base(operands)
    {
      this.ParentNodeInfo = parentNodeInfo;
    }
  }
}
