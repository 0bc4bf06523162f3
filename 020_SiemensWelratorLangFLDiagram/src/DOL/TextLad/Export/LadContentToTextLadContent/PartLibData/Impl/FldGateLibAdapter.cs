using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.InternalInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Impl
{
   /// <inheritdoc/>
   internal class FldGateLibAdapter : IPartLibAccess
   {
      /// <inheritdoc/>
      public FldGateLibAdapter (IServices services)
      {
         m_Services = services ?? throw new System.ArgumentNullException (nameof (services));
      }

      /// <inheritdoc/>
      public IPartLibPinData GetPinData (string gateName, IEnumerable<IPartLibPin> negatedConnections, IEnumerable<ITemplateCardinality> templateCardinalities)
      {
         if (string.IsNullOrEmpty (gateName))
            throw new ArgumentNullException (nameof (gateName));
         if (negatedConnections == null)
            throw new ArgumentNullException (nameof (negatedConnections));
         if (templateCardinalities == null)
            throw new ArgumentNullException (nameof (templateCardinalities));

         // Operand and named pins are read before any renaming below, so they always come from the
         // gate name the caller passed in.
         IGetPartLibPinInstanceService getPartLibPinInstanceService = m_Services.GetPartLibPinInstanceService (gateName);
         if (getPartLibPinInstanceService == null)
            throw new ArgumentException ("Gate name not found in the gate library.", nameof (gateName));

         IEnumerable<IPartLibPinInstance> operandPins = getPartLibPinInstanceService.GetOperandPins ();
         IEnumerable<IPartLibPinInstance> namedPins = getPartLibPinInstanceService.GetNamedPins ();

         // A negated connection called "operand" (case-insensitive) switches to the negated gate
         // name. In that case the "??" check is skipped.
         if (negatedConnections.Any (a => string.Equals (a.Name, "operand", StringComparison.InvariantCultureIgnoreCase)))
         {
            gateName = getPartLibPinInstanceService.GetNameForNegatedGate ();
         }
         else
         {
            // "??" is mapped to the joker gate type name, and that name is then used for
            // cardinality expansion and in the result.
            if (String.Equals (gateName, "??", StringComparison.InvariantCultureIgnoreCase))
            {
               // we have a joker gate
               gateName = GateTypeInternal.Joker.ToString ();
            }
         }

         var namedPinExpander = m_Services.GetNamedPinExpandService (gateName, templateCardinalities, namedPins);

         var expandedPins = namedPinExpander.ExpandPins ();
         // The result keeps both the unexpanded named pins and their expanded form.
         return new PartLibPinData (
            gateName,
            operandPins,
            namedPins,
            expandedPins,
            getPartLibPinInstanceService.GateLibLineInPin,
            getPartLibPinInstanceService.GateLibLineOutPin,
            getPartLibPinInstanceService.IsAutoModeSupported,
            getPartLibPinInstanceService.IsEnoDeactivationSupported
         );
      }

      internal interface IServices
      {
         IGetPartLibPinInstanceService GetPartLibPinInstanceService (string gateName);

         INamedPinExpandService GetNamedPinExpandService (string gateName, IEnumerable<ITemplateCardinality> templateCardinalities, IEnumerable<IPartLibPinInstance> namedPins);
      }

      private readonly IServices m_Services;
   }
}
