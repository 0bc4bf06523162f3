/*
 * Checks how the references of a net are used by its wires before the net data is updated.
 * UpdateData first gathers the UIds of the declared references and of the references that parts
 * know as callee or instance. Then it checks each wire against a set of rules and lists every
 * reference the wires use. Last, it reports each declared reference that no wire uses. All errors
 * go to the shared error feedback, and the base update runs whatever the checks return.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckUnconnectedReferences.Current.Impl
{
  internal class NetCheckUnconnectedReferencesCurrent : NetBaseCurrent
  {
    public NetCheckUnconnectedReferencesCurrent(Func<IExchangeNetCurrent> createExchangeToDecorateForFLD, FactoryCurrent factory, IErrorFeedback errorFeedback)
      : base(createExchangeToDecorateForFLD, errorFeedback, factory)
    {
    }

    /// <summary>
    /// When the language is null, the comparison with LAD below is true, so the rule for wires with
    /// more than two connections also applies.
    /// </summary>
    private ProgrammingLanguage? Language { get { return NetData.Language; } }

    protected override bool UpdateData()
    {
      bool result = true;

      IList<int> references = GetReferences();
      IList<int> referencesOnlyKnownByParts = GetReferencesOnlyKnownByParts();

      IList<int> referencesUsedByWires;
      // This must run before CheckReferences, because it fills the list of used references that
      // the next step compares against.
      result &= CheckReferenesInWires(references, referencesOnlyKnownByParts, out referencesUsedByWires);
      result &= CheckReferences(references, referencesUsedByWires);

      result &= base.UpdateData();
      return result;
    }

    /// <summary>
    /// Reports every declared reference UId missing from the used list, one UnconnectedReference
    /// error per entry; a UId listed twice is reported twice.
    /// </summary>
    private bool CheckReferences(IList<int> references, IList<int> referencesUsedByWires)
    {
      bool result = true;

      foreach (int referenceUId in references)
      {
        if (!referencesUsedByWires.Contains(referenceUId))
        {
          LogReferenceError(ErrorKind.UnconnectedReference, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, null, referenceUId, null));

          result = false;
        }
      }

      return result;
    }

    private void LogReferenceError(ErrorKind errorKind, IExtendedErrorInfo extendedErrorInfo)
    {
      ErrorFeedback.LogReferenceError(errorKind, extendedErrorInfo);
    }

    /// <summary>
    /// Only the first rule that matches a wire is logged, always with that wire's first reference.
    /// For example, a powerline wire with one reference fails the first rule; a wire with two
    /// references fails the second; in a non-LAD net, a wire with three connections and one
    /// reference fails the third. A wire's UId that is null is logged as 0 by GetValueOrDefault.
    /// </summary>
    private bool CheckReferenesInWires(IList<int> references, IList<int> referencesOnlyKnownByParts, out IList<int> referencesUsedByWires)
    {
      bool result = true;

      referencesUsedByWires = new List<int>();
      foreach (WireBaseCurrent wire in Wires)
      {
        if (wire.Connections != null)
        {
          IList<int> referencesUsedByWire = GetReferencesUsedByWire(wire);

          if (referencesUsedByWire != null && referencesUsedByWire.Count > 0)
          {
            if (referencesUsedByWire.Count > 0 && wire.IsPowerline == true)
            {
              LogWireError(ErrorKind.ReferenceMayNotUsedInPowerlineConnection, ErrorFeedbackExtension.GetNewExtendedErrorInfo(wire.UId.GetValueOrDefault(), null, referencesUsedByWire[0]));

              result = false;
            }
            else if (referencesUsedByWire.Count >= 2)
            {
              LogWireError(ErrorKind.ReferenceMayNotUsedInPowerlineConnection, ErrorFeedbackExtension.GetNewExtendedErrorInfo(wire.UId.GetValueOrDefault(), null, referencesUsedByWire[0]));

              result = false;
            }
            else if (Language != ProgrammingLanguage.LAD
              && referencesUsedByWire.Count > 0 && wire.Connections.Count > 2)
            {
              LogWireError(ErrorKind.ReferenceMayNotUsedInPowerlineConnection, ErrorFeedbackExtension.GetNewExtendedErrorInfo(wire.UId.GetValueOrDefault(), null, referencesUsedByWire[0]));

              result = false;
            }
            else if (referencesOnlyKnownByParts.Contains(referencesUsedByWire[0]))
            {
              LogWireError(ErrorKind.ReferenceMayNotUsedInPowerlineConnection, ErrorFeedbackExtension.GetNewExtendedErrorInfo(wire.UId.GetValueOrDefault(), null, referencesUsedByWire[0]));

              result = false;
            }
            else if (!references.Contains(referencesUsedByWire[0]))
            {
              LogWireError(ErrorKind.UnknownReference, ErrorFeedbackExtension.GetNewExtendedErrorInfo(wire.UId.GetValueOrDefault(), null, referencesUsedByWire[0]));

              result = false;
            }

            // This runs even after a rule above has failed, so every wired reference ends up in
            // the used list and CheckReferences does not report it again. For example, if
            // reference 7 sits on wire A and later on wire B, wire B gets
            // ReferenceMustBeUsedOnlyOnce.
            foreach (int otherReference in referencesUsedByWire)
            {
              if (referencesUsedByWires.Contains(otherReference))
              {
                LogWireError(ErrorKind.ReferenceMustBeUsedOnlyOnce, ErrorFeedbackExtension.GetNewExtendedErrorInfo(wire.UId.GetValueOrDefault(), null, otherReference));

                result = false;
              }
              else
              {
                referencesUsedByWires.Add(otherReference);
              }
            }
          }
        }
      }

      return result;
    }

    private void LogWireError(ErrorKind errorKind, IExtendedErrorInfo extendedErrorInfo)
    {
      ErrorFeedback.LogWireError(errorKind, extendedErrorInfo);
    }


    /// <summary>
    /// Returns null, not an empty list, when the wire has no connection to a reference; the caller
    /// checks for both.
    /// </summary>
    private static IList<int> GetReferencesUsedByWire(WireBaseCurrent wire)
    {
      IList<int> result = null;

      foreach (IBaseConnectionCurrent baseConnection in wire.Connections)
      {
        if (baseConnection is ConnectionToReferenceDataCurrent)
        {
          if (result == null)
          {
            result = new List<int>();
          }

          result.Add(((ConnectionToReferenceDataCurrent) baseConnection).ReferenceUId);
        }
      }

      return result;
    }

    /// <summary>
    /// Call parts add both their callee and instance reference UIds, instruction parts only their
    /// instance reference; null references and null UIds are skipped.
    /// </summary>
    private IList<int> GetReferencesOnlyKnownByParts()
    {
      IList<int> result = new List<int>();

      foreach (PartBaseCurrent part in Parts)
      {
        if (part is CallPartBaseCurrent)
        {
          CallPartBaseCurrent callPart = (CallPartBaseCurrent) part;
          if (callPart.CalleeReference != null)
          {
            if (callPart.CalleeReference.UId != null)
            {
              result.Add((int) callPart.CalleeReference.UId);
            }
          }

          if (callPart.InstanceReference != null)
          {
            if (callPart.InstanceReference.UId != null)
            {
              result.Add((int) callPart.InstanceReference.UId);
            }
          }
        }
        else if (part is InstructionPartBaseCurrent)
        {
          InstructionPartBaseCurrent instructionPart = (InstructionPartBaseCurrent) part;
          if (instructionPart.InstanceReference != null)
          {
            if (instructionPart.InstanceReference.UId != null)
            {
              result.Add((int) instructionPart.InstanceReference.UId);
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// References without a UId are left out, so they can never be reported as unconnected or
    /// known.
    /// </summary>
    private IList<int> GetReferences()
    {
      IList<int> result = new List<int>();

      foreach (ReferenceBaseCurrent reference in References)
      {
        if (reference.UId.HasValue)
        {
          result.Add(reference.UId.Value);
        }
      }

      return result;
    }
  }
}
