using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier
{
  /// <summary>
  /// Debug value container used for classic STL
  /// </summary>
  internal class DebugValueContainerSTLClassicV12_0 : DebugValueContainerSTLV12_0
  {
    /// <summary>
    /// Constructor used usually by DebugUnitSupplierSTLAndFldBaseV12_0.GetElementDI.
    /// </summary>        
    public DebugValueContainerSTLClassicV12_0(IDebugInformationCollectionKeyProvider diElement, int operandRefId, AwlRequestFlags requestMask)
      : base(diElement, operandRefId, requestMask)
    {
    }

    /// <summary>
    /// Used when no DI element is known; DIElement is then null and the properties below return
    /// their defaults.
    /// </summary>
    public DebugValueContainerSTLClassicV12_0(int uid, int operandRefId, AwlRequestFlags requestMask)
      : base(uid, operandRefId, requestMask)
    {
    }

    /// <summary>
    /// Most derived DebugInformation instance.
    /// </summary>
    public DebugInformationSTLClassicV12_0 DIElementClassic
    {
      // Throws InvalidCastException if DIElement is another DebugInformation kind; null passes
      // through as null.
      get { return (DebugInformationSTLClassicV12_0)DIElement; }
    }

    /// <summary>
    /// Returns the last compiler generation number of the result symbol.
    /// Returns -1 if it is unknown.
    /// </summary>
    public override long SequenceNumber
    {
      // Each getter asks for the look-at point again rather than caching it, so the value follows
      // the latest recalculation.
      get
      {
        // -1 is returned when there is no DI element, no look-at point or no recalculation info.
        long sequenceNumber = -1;

        if (DIElementClassic != null)
        {
          DebugInformationSTLClassicV12_0.LookAtPoint lowestLookAtPoint = DIElementClassic.GetLookAtPointRecalculate();
          if ((lowestLookAtPoint != null) && (lowestLookAtPoint.RecalcInfo != null))
            sequenceNumber = lowestLookAtPoint.RecalcInfo.CompilerGenerationNumber;
        }

        return sequenceNumber;
      }
    }

    /// <summary>
    /// The current AWL operator of the instruction.
    /// </summary>
    public override AwlOperator AwlOperator
    {
      get
      {
        // Falls back to the enum default when no recalculation info is available.
        AwlOperator awlOperator = default(AwlOperator);

        if (DIElementClassic != null)
        {
          DebugInformationSTLClassicV12_0.LookAtPoint lowestLookAtPoint = DIElementClassic.GetLookAtPointRecalculate();
          if ((lowestLookAtPoint != null) && (lowestLookAtPoint.RecalcInfo != null))
            awlOperator = lowestLookAtPoint.RecalcInfo.Operator;
        }

        return awlOperator;
      }
    }

    /// <summary>
    /// True if the instruction has an user label.
    /// </summary>
    public override bool AwlLineHasLabel
    {
      get
      {
        bool hasLabel = false;

        if (DIElementClassic != null)
        {
          DebugInformationSTLClassicV12_0.LookAtPoint lowestLookAtPoint = DIElementClassic.GetLookAtPointRecalculate();
          // Masking keeps the test true when other flags are set alongside HasUserLabel.
          if ((lowestLookAtPoint != null) && (lowestLookAtPoint.RecalcInfo != null))
            hasLabel = ((lowestLookAtPoint.RecalcInfo.RecalcFlag & DebugInformationSTLClassicV12_0.StlRecalcFlag.HasUserLabel) == DebugInformationSTLClassicV12_0.StlRecalcFlag.HasUserLabel);
        }

        return hasLabel;
      }
    }
  }
}
