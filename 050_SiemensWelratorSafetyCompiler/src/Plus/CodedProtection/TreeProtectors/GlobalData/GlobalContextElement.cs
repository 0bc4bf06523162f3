/*
 * A global context element backed by a details object: the base class receives the node data,
 * while this class keeps the details and derives its B-signature data from them on first use.
 * BSignatureValue sums the signature values of the details' protection parameter. BSignatureDebug
 * names the protection parameter and, when present, the instance parameter. InstanceBSignatures
 * lists the instance parameter's signature values or is empty. Each result is computed once and
 * cached in a field, so later changes inside the details are not reflected.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Siemens.Welrator.Safety.Common.Qualifiers;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using WiringRestrictionsEnum = Siemens.Welrator.Safety.Interface.WiringRestrictionsEnum;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
  [DebuggerDisplay("Type={NodeType} Name={DebugName}")]
  internal class GlobalContextElement : GlobalContextElementBase
  {
    public GlobalContextElement(IQualifiersConvert qualifiersConvert,
      IInterfaceValue value,
      GlobalContextNodeType type,
      GlobalContextDirectionType directionType,
      IGlobalContextLocalAccessSubRecordBase accessSubRecord,
      IGlobalContextElementDetails globalContextElementDetails,
      WiringRestrictionsEnum restrictions,
      long macroId, 
      ICallAndAccessTreeFactory callAndAccessTreeFactory,
      IInterfaceValue additionalValue)
      : base(type, directionType, accessSubRecord, value, qualifiersConvert, macroId, callAndAccessTreeFactory, additionalValue)
    {
      // Details must be present because every B-signature property reads from it. A null value or
      // null details raises ArgumentNullException.
      if (value == null)
      {
        throw new ArgumentNullException(nameof(value));
      }
      if (globalContextElementDetails == null)
      {
        throw new ArgumentNullException(nameof(globalContextElementDetails));
      }
      m_ContextElementDetails = globalContextElementDetails;
      Restrictions = restrictions;
    }

    public override WiringRestrictionsEnum Restrictions { get; }

    public override int BSignatureValue
    {
      get
      {
        // A nullable int marks the not-yet-computed state, so a sum of zero still counts as
        // computed. Example: signatures 3 and 5 give 8 on the first read, and later reads return 8
        // without touching the details.
        if (!m_BSignatureValue.HasValue)
        {
          m_BSignatureValue = m_ContextElementDetails.GetProtectionParameter<IBSignatureParameter>().Value.BSignatures
            .Sum(x => x.BSignatureValue);
        }
        return m_BSignatureValue.Value;
      }
    }

    public override string BSignatureDebug
    {
      get
      {
        // Null means the text is not built yet. The instance name is appended after ", " only when
        // an instance parameter exists, giving "A, B" rather than just "A".
        if (m_BSignatureDebug == null)
        {
          var stringBuilder = new StringBuilder();
          stringBuilder.Append(m_ContextElementDetails.GetProtectionParameter<IBSignatureParameter>().Name);
          if (m_ContextElementDetails.TryGetInstanceProtectionParameter(out IBSignatureParameter instanceParamter))
          {
            stringBuilder.Append(", ");
            stringBuilder.Append(instanceParamter.Name);
          }
          m_BSignatureDebug = stringBuilder.ToString();
        }
        return m_BSignatureDebug;
      }
    }

    public override IEnumerable<int> InstanceBSignatures
    {
      get
      {
        if (m_InstanceBSignatures == null)
        {
          // The result is empty when there is no instance parameter or it has no value. Otherwise
          // the values are copied into a list once, so repeated enumeration does not query the
          // details again.
          if (!m_ContextElementDetails.TryGetInstanceProtectionParameter(out IBSignatureParameter iBSignaturePara) || !iBSignaturePara.HasValue)
          {
            m_InstanceBSignatures = Enumerable.Empty<int>();
          }
          else
          {
            m_InstanceBSignatures = iBSignaturePara.Value.BSignatures.Select(t => t.BSignatureValue).ToList();
          }
        }
        return m_InstanceBSignatures;
      }
    }

    /// <summary>
    /// This is always true here, so reading Details never throws for this type.
    /// </summary>
    public override bool HasDetails => true;

    public override IGlobalContextElementDetails Details => m_ContextElementDetails;

    /// <summary>
    /// These are lazy caches for the three B-signature properties; each is filled on first read and
    /// never reset.
    /// </summary>
    private int? m_BSignatureValue;
    private string m_BSignatureDebug;
    private IEnumerable<int> m_InstanceBSignatures;
    private readonly IGlobalContextElementDetails m_ContextElementDetails;
  }
}
