/*
 * Builds the pin lists and names that text ladder export needs for a single gate. The gate's MC7
 * pins are split into input operand pins and the remaining named pins. Both lists leave out the
 * hard-wired line-in and line-out pins and the gate-only parameters. Each pin name is replaced by
 * its mapped XML name, and the line pin names, the ignore list and the name map are each computed
 * once per instance and reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.InternalInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.InternalImpl
{
   /// <inheritdoc/>
   internal class GetPartLibPinInstanceService : IGetPartLibPinInstanceService
   {
      /// <inheritdoc/>
      public string GateLibLineInPin => m_GateLibLineInPin ??= GetUpdatedName (m_Gate.FLDInternalGate?.HardcodedLineInPin?.PinName ?? string.Empty);

      /// <inheritdoc/>
      public string GateLibLineOutPin => m_GateLibLineOutPin ??= GetUpdatedName (m_Gate.FLDInternalGate?.HardcodedLineOutPin?.PinName ?? string.Empty);

      /// <inheritdoc/>
      public bool IsAutoModeSupported => m_Gate.IsAutoModeSupported (FLDTarget, m_Language);

      /// <inheritdoc/>
      public bool IsEnoDeactivationSupported => m_Gate.IsEnoDeactivationSupported (FLDTarget, m_Language);

      /// <inheritdoc/>
      public FLDTarget FLDTarget => m_Gate.TryGetFLDTarget (m_PlcInfo, out FLDTarget target) ? target : default;

      private IEnumerable<IFLDPartConnectionInternalUId> PinsToBeIgnored
      {
         // A null gate-only parameter list becomes an empty list, so the Contains checks in the
         // pin filters need no null test.
         get => m_PinsToBeIgnored ??= m_Gate.GateOnlyParameters ?? new List<IFLDPartConnectionInternalUId> ();
      }

      private IDictionary<string, string> InternalToXmlNames => m_InternalToXmlName ??= GetInternalToXmlNameDictionary ();

      public GetPartLibPinInstanceService (IFLDGate gate, ProgrammingLanguage language, VELVOTROInfo plcInfo)
      {
         m_Gate = gate ?? throw new ArgumentNullException (nameof (gate));
         m_Language = language;
         m_PlcInfo = plcInfo ?? throw new ArgumentNullException (nameof (plcInfo));
      }

      /// <inheritdoc/>
      public IEnumerable<IPartLibPinInstance> GetOperandPins ()
      {
         // Line pins are matched by name, ignoring case, and ignored pins are matched by
         // connection key; only pins whose direction is "in" are kept here.
         var pins = m_Gate.Family.GetPins (Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings.TargetType.MC7)?.Where (p => !string.Equals (p.Value.Name, GateLibLineInPin, StringComparison.InvariantCultureIgnoreCase) && !string.Equals (p.Value.Name, GateLibLineOutPin, StringComparison.InvariantCultureIgnoreCase) && !PinsToBeIgnored.Contains (p.Key) && p.Value.Dir == PinDirection.@in);
         // Trigger contacts and trigger coils list their operand pins in reverse of the order the
         // gate family reports.
         if (m_Gate.Family.Type == FamilyType.TriggerContact || m_Gate.Family.Type == FamilyType.TriggerCoil)
            pins = pins.Reverse ();
         // The projection is deferred, so each enumeration of the result creates fresh pin
         // instances with their mapped names.
         return pins?.Select (pin => new PartLibPinInstance (pin.Value) { Name = GetUpdatedName (pin.Value.Name) });
      }

      /// <inheritdoc/>
      public IEnumerable<IPartLibPinInstance> GetNamedPins ()
      {
         // This uses the same filter as GetOperandPins with the direction test inverted, so every
         // pin that is not an input lands here.
         IEnumerable<KeyValuePair<IFLDPartConnectionInternalUId, IFLDPinInstance> > pins = m_Gate.Family.GetPins (Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings.TargetType.MC7)?.Where (p => !string.Equals (p.Value.Name, GateLibLineInPin, StringComparison.InvariantCultureIgnoreCase) && !string.Equals (p.Value.Name, GateLibLineOutPin, StringComparison.InvariantCultureIgnoreCase) && !PinsToBeIgnored.Contains (p.Key) && !(p.Value.Dir == PinDirection.@in));

         if (m_Gate.Type == GateTypeInternal.Demux)
         {
            // The pins are materialized first, so the two passes below read one snapshot instead
            // of running the filter twice.
            var parameters = pins.ToList ();
            // The master pin moves to the end and the other pins keep their order, e.g. MASTER, A,
            // B becomes A, B, MASTER.
            pins = parameters.Where (a => a.Key.Name != PinNames.MASTERPIN)
                  .Concat (parameters.Where (p => p.Key.Name == PinNames.MASTERPIN));
         }

         return pins?.Select (pin => new PartLibPinInstance (pin.Value) { Name = GetUpdatedName (pin.Value.Name) });
      }

      /// <inheritdoc/>
      public string GetNameForNegatedGate ()
      {
         // Only coils, contacts and flag-family gates get the prefix, e.g. gate "X" becomes "I_X".
         if (m_Gate.Type == GateTypeInternal.Coil || m_Gate.Type == GateTypeInternal.Contact || m_Gate.Family.Type == FamilyType.Flag)
         {
            return c_NegatedGatePrefix + m_Gate.Name;
         }
         return m_Gate.Name;
      }

      private IDictionary<string, string> GetInternalToXmlNameDictionary ()
      {
         var parameters = m_Gate.MappedParameters;
         // Keys match without regard to case and values are upper-cased; a repeated parameter name
         // makes ToDictionary throw.
         return (parameters ?? Enumerable.Empty<IFLDMappedParameter> ()).ToDictionary (a => a.ParameterName.ToString (), a => a.XMLParameterName.ToUpperInvariant (), StringComparer.InvariantCultureIgnoreCase);
      }

      /// <summary>
      /// A name with no mapped parameter is returned unchanged.
      /// </summary>
      private string GetUpdatedName (string name)
      {
         // Pins can have its own names
         if (!InternalToXmlNames.TryGetValue (name, out var xmlName))
            return name;
         return xmlName;
      }

      private readonly IFLDGate m_Gate;
      private readonly ProgrammingLanguage m_Language;
      private readonly VELVOTROInfo m_PlcInfo;

      /// <summary>
      /// These caches are filled on first access through ??= and stay fixed for the instance's
      /// lifetime.
      /// </summary>
      private string m_GateLibLineInPin;
      private string m_GateLibLineOutPin;
      private const string c_NegatedGatePrefix = "I_";
      private IDictionary<string, string> m_InternalToXmlName;
      private IEnumerable<IFLDPartConnectionInternalUId> m_PinsToBeIgnored;
   }
}
