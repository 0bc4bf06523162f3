/*
 * Checks every negated pin connection in a net and reports problems through the net's NetCheck
 * instead of throwing. GetAllNegatedPartConnections yields the negated connections lazily.
 * CheckAllNegatedConnections sends each one down one of four paths: gate-only parameters, output
 * pins, LAD inputs or FBD inputs. The language flags are worked out once in the constructor from
 * the net's language. The plus-target flag decides only whether a plain coil may take a negated
 * operand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using PlcFamilyType = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check
{
  internal class CheckNegatedConnections
  {
    private readonly bool m_IsPlusTarget;

    public CheckNegatedConnections(
      IFLDNet net,
      string languageString,
      bool isPlusTarget)
    {
      // A null net throws here. languageString is only passed on as a message parameter.
      this.Net = net ?? throw new ArgumentNullException(nameof (net));
      this.LanguageString = languageString;
      this.Language = this.Net.Language;
      this.IsFailSafeLanguage = this.Language.IsAnyLADOrFBDForSafety();
      this.IsAnyLADLanguage = this.Language.IsAnyLAD();
      this.m_IsPlusTarget = isPlusTarget;
    }

    private IFLDNet Net { get; }

    private string LanguageString { get; }

    private ProgrammingLanguage Language { get; }

    private bool IsFailSafeLanguage { get; }

    private bool IsAnyLADLanguage { get; }

    public void CheckAllNegatedConnections()
    {
      foreach (IFLDPartConnection negatedPartConnection in this.GetAllNegatedPartConnections())
      {
        // A negated gate-only parameter is an error unless the part belongs to the Flag family.
        if (this.IsGateOnlyConnection(negatedPartConnection))
        {
          if (!CheckNegatedConnections.IsConnectionOfPartOfFlagFamily(negatedPartConnection))
            this.GenerateErrorForNegatedAndNotConnectedConnection(negatedPartConnection);
        }
        else if (negatedPartConnection.Pin.Dir == PinDirection.Output)
          this.CheckNegatedOperandConnection(negatedPartConnection);
        else if (this.IsAnyLADLanguage)
          this.CheckNegatedNotOperandConnectionForLAD(negatedPartConnection);
        else
          this.CheckNegatedNotOperandConnectionForFBD(negatedPartConnection);
      }
    }

    /// <summary>
    /// Reads the part's family through GateFacade.FamilyFacade without null checks, so those
    /// facades must be set.
    /// </summary>
    private static bool IsConnectionOfPartOfFlagFamily(IFLDPartConnection con) => con != null && con.Part != null && con.Part.GateFacade.FamilyFacade.FamilyType == PlcFamilyType.Flag;

    /// <summary>
    /// A connection is gate-only when its UId is listed in the part gate's GateOnlyParameters.
    /// </summary>
    private bool IsGateOnlyConnection(IFLDPartConnection con) => con != null && con.Part != null && con.Part.Gate.GateOnlyParameters != null && con.Part.Gate.GateOnlyParameters.Contains(con.UId);

    private IEnumerable<IFLDPartConnection> GetAllNegatedPartConnections()
    {
      foreach (IFLDPart part in this.Net.Parts.Values)
      {
        foreach (IFLDPartConnection connection in part.AccessHelper.GetConnections())
        {
          if (connection.Negated)
            yield return connection;
        }
      }
    }

    /// <summary>
    /// For negated non-output pins in FBD, a non-elementary pin type fails at once and a missing
    /// wire fails next. Otherwise the wire's first reference and the wire's shape are checked
    /// separately, so one wire can get two errors.
    /// </summary>
    private void CheckNegatedNotOperandConnectionForFBD(IFLDPartConnection con)
    {
      IFLDPart part = con.Part;
      if (con.FldPin.Type.TypeClass != TypeClass.Elementary)
      {
        this.GenerateErrorForNotSupportedNegatedOperand(con);
      }
      else
      {
        if (CheckNegatedConnections.IsNegatedAndNotConnectedConnection(con))
        {
          this.GenerateErrorForNegatedAndNotConnectedConnection(con);
        }
        else
        {
          if (con.Wire != null)
          {
            IFLDReference fldReference = con.Wire.AccessHelper.GetReferences().FirstOrDefault<IFLDReference>();
            if (fldReference != null)
            {
              // An elementary input or in-out pin of a CallBox is reported as NegatedOutput. A
              // reference without an Ident is reported instead only when that case does not apply.
              if ((con.Pin.Dir == PinDirection.InputOutput || con.Pin.Dir == PinDirection.Input) && con.Pin.Type == TypeClass.Elementary && part.GateFacade.FamilyFacade.FamilyType == PlcFamilyType.CallBox)
                this.GenerateError(con.Wire.UId, BlockLogicError.NegatedOutput, Array.Empty<object>());
              else if (fldReference.Ident == null)
                this.GenerateError(con.Wire.UId, BlockLogicError.WireNotAllowedForNonElementaryPC, Array.Empty<object>());
            }
            // This flags a wire that joins exactly two part pins directly when this pin is not a
            // plain Input.
            if (con.Wire.Connections.Count == 2 && con.Wire.Connections[0] is IFLDPartConnection && con.Wire.Connections[1] is IFLDPartConnection && con.Pin.Dir != PinDirection.Input)
              this.GenerateError(con.Wire.UId, BlockLogicError.WireNotAllowedForNonElementaryPC, Array.Empty<object>());
          }
        }
      }
    }

    private void GenerateErrorForNegatedAndNotConnectedConnection(
      IFLDPartConnection con)
    {
      // The error is placed on the wire when there is one, and on the part otherwise.
      this.GenerateError(con.Wire != null ? con.Wire.UId : con.Part.UId, BlockLogicError.WireNotAllowedForNonElementaryPC, Array.Empty<object>());
    }

    private static bool IsNegatedAndNotConnectedConnection(IFLDPartConnection con) => con.Negated && con.Wire == null;

    private void CheckNegatedOperandConnection(IFLDPartConnection con)
    {
      // If the part supports negated operands, the only other error is a dangling negated output
      // on a part outside the Flag family.
      if (!this.PartSupportsNegatedOperandConnection(con.Part))
        this.GenerateErrorForNotSupportedNegatedOperand(con);
      else if (CheckNegatedConnections.IsNegatedAndNotConnectedConnection(con) && !CheckNegatedConnections.IsConnectionOfPartOfFlagFamily(con))
        this.GenerateErrorForNegatedAndNotConnectedConnection(con);
    }

    /// <summary>
    /// For fail-safe languages every error is placed on the part: a coil gets both the
    /// negated-operand and the wire-not-allowed error, other parts only the second. For other
    /// languages the negated-operand error goes to the reference UId, and only coils also get the
    /// wire-not-allowed error.
    /// </summary>
    private void GenerateErrorForNotSupportedNegatedOperand(
      IFLDPartConnection con)
    {
      if (this.IsFailSafeLanguage)
      {
        IFLDPart part = con.Part;
        if (part.GateFacade.FamilyFacade.FamilyType == PlcFamilyType.Coil)
        {
          this.GenerateError(part.UId, BlockLogicError.NegatedOperandNotPossibleForProgrammingLanguage, this.LanguageString);
          this.GenerateError(part.UId, BlockLogicError.WireNotAllowedForPC, part.GateName.ToUpperInvariant());
        }
        else
          this.GenerateError(part.UId, BlockLogicError.WireNotAllowedForPC, part.GateName.ToUpperInvariant());
      }
      else
      {
        // This UId is -1 when the connection has no wire.
        int refUid = this.GetReferenceUid(con);
        this.GenerateError(refUid, BlockLogicError.NegatedOperandNotPossibleForProgrammingLanguage, this.LanguageString);
        IFLDPart part = con.Part;
        if (part.GateFacade.FamilyFacade.FamilyType != PlcFamilyType.Coil)
          return;
        this.GenerateError(part.UId, BlockLogicError.WireNotAllowedForPC, part.GateName.ToUpperInvariant());
      }
    }

    /// <summary>
    /// In LAD any negated connection that is neither gate-only nor an output is reported, on the
    /// wire if there is one and on the part otherwise.
    /// </summary>
    private void CheckNegatedNotOperandConnectionForLAD(IFLDPartConnection con)
    {
      IFLDPart part = con.Part;
      int uid;
      if (con.Wire == null)
        uid = part.UId;
      else
        uid = con.Wire.UId;
      this.GenerateError(uid, BlockLogicError.NegatedOperandNotPossibleForProgrammingLanguage, this.LanguageString);
    }

    /// <summary>
    /// Contact and Flag parts always support negated operands. A Coil supports them only when its
    /// gate type is Coil, the target is a plus target and the language is not fail-safe. For
    /// example, a plus target with a fail-safe language gives false.
    /// </summary>
    private bool PartSupportsNegatedOperandConnection(IFLDPart part)
    {
      bool supportsNegatedOperand = false;
      switch (part.GateFacade.FamilyFacade.FamilyType)
      {
        case PlcFamilyType.Contact:
        case PlcFamilyType.Flag:
          supportsNegatedOperand = true;
          break;
        case PlcFamilyType.Coil:
          if (part.GateFacade.GateType == GateTypeInternal.Coil)
          {
            supportsNegatedOperand = this.m_IsPlusTarget;
            if (supportsNegatedOperand)
              supportsNegatedOperand = !this.IsFailSafeLanguage;
            break;
          }
          break;
      }
      return supportsNegatedOperand;
    }

    private void GenerateError(int uid, BlockLogicError errNr, params object[] errParam) => this.Net.NetCheck.GenerateError(uid, errNr, errParam);

    private int GetReferenceUid(IFLDPartConnection con)
    {
      int refUid = -1;
      if (con.Wire == null)
        return refUid;
      IFLDReference fldReference = con.Wire.AccessHelper.GetReferences().FirstOrDefault<IFLDReference>();
      // Prefers the UId of the wire's first reference and falls back to the wire's own UId.
      refUid = fldReference == null ? con.Wire.UId : fldReference.UId;
      return refUid;
    }
  }
}
