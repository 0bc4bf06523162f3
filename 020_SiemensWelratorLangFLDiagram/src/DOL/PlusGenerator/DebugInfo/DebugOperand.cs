/*
 * Pairs a debug value with an optional statement so it can be attached to diagram elements for
 * monitoring and linked into real statements. Read operands carry a statement; calculated operands
 * carry none, so their link calls do nothing and return false. Each Attach overload turns its
 * input into a compile unit id, a language element id, a monitoring type id and an optional string
 * key, then passes them to DebugValue.Attach. Attach methods return the same instance, so calls
 * can be chained on one operand.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

using System;
using System.Diagnostics;
using System.Linq;
using IDebugValue = Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
  [DebuggerDisplay("{DebugValue}")]
  internal class DebugOperand : IDebugOperand
  {
    /// <summary>
    /// These strings, together with the enum names below, are the keys handed to DebugValue.Attach;
    /// UidMeaningToKey chooses among them.
    /// </summary>
    private const string s_UidMeaningInParameter = "InValue";
    private const string s_UidMeaningOutParameter = "OutValue";
    private static readonly string s_UidMeaningElement = UIdMeaning.Element.ToString();
    private static readonly string s_UidMeaningConversion = UIdMeaning.Conversion.ToString();
    private readonly Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement m_TcsStatement;

    /// <summary>
    /// Initializes a new instance of the <see cref="DebugOperand"/> class.
    /// </summary>
    /// <param name="debugValue">The debug value.</param>
    /// <param name="tcsStatement">The (TCS) statement.</param>
    private DebugOperand(IDebugValue debugValue, Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement tcsStatement)
    {
      DebugValue = debugValue;
      m_TcsStatement = tcsStatement;
    }

    /// <inheritdoc/>
    public IDebugValue DebugValue { get; private set; }

    /// <inheritdoc/>
    public bool LinkInputOperandToRealStatement(IRealStatement realStatement)
    {
      // Calculated operands are built with a null statement, so there is nothing to link into the
      // real statement.
      if (m_TcsStatement == null)
      {
        return false;
      }

      realStatement.LinkInputOperand(m_TcsStatement);
      // The link counts as successful only if the statement's RealStatUId is 0 or higher after
      // linking; -1 or lower returns false.
      return m_TcsStatement.RealStatUId > -1;
    }

    /// <inheritdoc/>
    public bool LinkOutputOperandToRealStatement(IRealStatement realStatement)
    {
      if (m_TcsStatement == null)
      {
        return false;
      }

      realStatement.LinkOutputOperand(m_TcsStatement);
      return m_TcsStatement.RealStatUId > -1;
    }

    /// <inheritdoc/>
    public IDebugOperand Attach(IFLDWire wire, UIdMeaning? key)
    {
      // The monitoring type is taken from the wire's actual operand, so it is not run through
      // CheckIfMonitoringTypeIsValid.
      return AttachWireImpl(wire, wire.GetActualOperandRid(), key);
    }

    /// <inheritdoc/>
    public IDebugOperand AttachWireOnly(IFLDWire wire, UIdMeaning? key)
    {
      return AttachWireImpl(wire, wire.GetActualOperandRid(), key, attachWireOnly: true);
    }

    /// <inheritdoc/>
    public IDebugOperand Attach(IFLDWire wire, TypeClass monitoringType, UIdMeaning? key)
    {
      CheckIfMonitoringTypeIsValid(monitoringType);
      // An explicit monitoring type is checked first, so NONE or VOID throws before anything is
      // attached.
      return AttachWireImpl(wire, TypeToRid(monitoringType), key, false);
    }

    /// <inheritdoc/>
    public IDebugOperand Attach(IFLDPart part)
    {
      // A part is always monitored as BOOL under its own UId, with no meaning, so the key passed
      // on is null.
      return AttachImpl(TypeToRid(TypeClass.BOOL), part.Net.Dependency.CompileUnit.RefID, part.UId, default);
    }

    /// <inheritdoc/>
    public IDebugOperand Attach(int compileUnitRefId, int languageElementId, TypeClass monitoringType, UIdMeaning? key)
    {
      CheckIfMonitoringTypeIsValid(monitoringType);
      return AttachImpl(TypeToRid(monitoringType), compileUnitRefId, languageElementId, key);
    }

    /// <summary>
    /// Create a debug operand that represents an read operand.
    /// </summary>
    /// <param name="debugValue">An instance for a value in an debug info.</param>
    /// <param name="tcsStatement">The statement Client.</param>
    /// <returns>New instance of an DebugOperand</returns>
    public static DebugOperand NewReadOperand(IDebugValue debugValue, Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement tcsStatement)
    {
      return new DebugOperand(debugValue, tcsStatement);
    }

    /// <summary>
    /// Create a debug operand that represents an calculated operand.
    /// </summary>
    /// <param name="debugValue">An instance for a value in an debug info.</param>
    /// <returns>New instance of an DebugOperand</returns>
    public static DebugOperand NewCalculatedOperand(IDebugValue debugValue)
    {
      return new DebugOperand(debugValue, null);
    }

    private IDebugOperand AttachWireImpl(IFLDWire wire, RId2 monitoringType, UIdMeaning? meaning = default, bool attachWireOnly = false)
    {
      // Without a caller-supplied meaning, the meaning comes from the pin direction of the wire's
      // reference, and it can still end up null.
      if (!meaning.HasValue)
      {
        meaning = GetUIdMeaning(wire);
      }

      var compileUnitId = wire.Net.Dependency.CompileUnit.RefID;
      var reference = GetReferenceFromCode(wire);

      // The first code reference is attached as well, unless only the wire was requested, there is
      // no reference, or the reference is a label.
      if (!attachWireOnly && reference != null && !(reference.Ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel))
      {
        AttachImpl(monitoringType, compileUnitId, reference.UId, meaning);
      }

      // The wire itself is always attached, after any reference, using the same monitoring type
      // and key, so one call can add two attachments.
      AttachImpl(monitoringType, compileUnitId, wire.UId, meaning);
      return this;
    }

    private static UIdMeaning? GetUIdMeaning(IFLDWire wire)
    {
      UIdMeaning? meaning = default;
      IFLDReference reference = wire.GetReference();
      if (reference != null)
      {
        // Pins that are neither Input nor Output leave the meaning null.
        var direction = reference.GetPartPin().Direction;
        if (direction == PinDirection.Input)
        {
          meaning = UIdMeaning.InValue;
        }
        else if (direction == PinDirection.Output)
        {
          meaning = UIdMeaning.OutValue;
        }
      }

      return meaning;
    }

    private IDebugOperand AttachImpl(RId2 monitoringType, int compileUnitId, int languageElementId, UIdMeaning? meaning = default)
    {
      DebugValue.Attach(compileUnitId, languageElementId, UidMeaningToKey(meaning), monitoringType);
      return this;
    }

    private static void CheckIfMonitoringTypeIsValid(TypeClass type)
    {
      if (type == TypeClass.NONE || type == TypeClass.VOID)
      {
        throw new ArgumentException($"Unsupported monitoring monitoringType '{type}' for debug value.");
      }
    }

    private static IFLDReference GetReferenceFromCode(IFLDWire wire)
    {
      // Returns the first reference from the access helper, or null when there are none.
      return wire.AccessHelper.GetReferences().Any() ? wire.AccessHelper.GetReferences().First() : null;
    }

    private static string UidMeaningToKey(UIdMeaning? uIdMeaning)
    {
      // A missing meaning becomes a null key rather than an empty string.
      if (!uIdMeaning.HasValue)
      {
        return null;
      }

      switch (uIdMeaning.Value)
      {
        case UIdMeaning.Element:
          return s_UidMeaningElement;
        case UIdMeaning.InValue:
          return s_UidMeaningInParameter;
        case UIdMeaning.OutValue:
          return s_UidMeaningOutParameter;
        case UIdMeaning.Conversion:
          return s_UidMeaningConversion;
        default:
          // Any UIdMeaning value other than the four mapped ones throws instead of producing a
          // key.
          throw new ArgumentOutOfRangeException(nameof(uIdMeaning));
      }
    }

    private static RId2 TypeToRid(TypeClass operandType)
    {
      // GetRId receives true as its second argument only for ARRAY, and its result is cast to uint
      // to build the RId2.
      return new RId2((uint)Lang.Types.DOLInternal.TypeSystem.TypeSystemUtilities.GetRId(operandType, operandType == TypeClass.ARRAY));
    }
  }
}
