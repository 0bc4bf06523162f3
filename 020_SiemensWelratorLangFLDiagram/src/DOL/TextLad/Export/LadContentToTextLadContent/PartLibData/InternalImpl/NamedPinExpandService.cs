using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.InternalInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.InternalImpl
{
   /// <inheritdoc/>
   internal class NamedPinExpandService : INamedPinExpandService
   {
      /// <summary>
      ///    Default ctor.
      /// </summary>
      /// <param name="gateName">Name of the gate.</param>
      /// <param name="templateCardinalities">Template cardinallities.</param>
      /// <param name="namedPins">Named pins.</param>
      public NamedPinExpandService (string gateName, IEnumerable<ITemplateCardinality> templateCardinalities, IEnumerable<IPartLibPinInstance> namedPins)
      {
         // An empty gate name is rejected as well as null, because the switch in
         // GetCardinalityInfo matches on the name.
         if (string.IsNullOrEmpty (gateName))
            throw new ArgumentNullException ("gateName");
         m_GateName = gateName;
         m_TemplateCardinalities = templateCardinalities ?? throw new ArgumentNullException ("templateCardinalities");
         m_NamedPins = namedPins ?? throw new ArgumentNullException ("namedPins");
      }

      /// <inheritdoc/>
      public IEnumerable<IPartLibPinInstance> ExpandPins ()
      {
         IList<IPartLibPinInstance> expandedPins = new List<IPartLibPinInstance> ();

         foreach (var pin in m_NamedPins)
         {
            // A pin is expanded into numbered copies only when it refers to a template and that
            // template's cardinality is not zero-or-one; otherwise the original instance is added
            // as is.
            if (UseCardinalityInfoForPinNameGeneration (pin))
            {
               GetCardinalityInfo (pin, out int lowerBorder, out int upperBorder);

               // If the cardinality value is below the lower border, no copies are produced and
               // the pin disappears from the result.
               for (int i = lowerBorder; i <= upperBorder; i++)
               {
                  // Each copy takes PinName plus the index. The index is appended to PinName, not
                  // to the possibly renamed Name.
                  PartLibPinInstance expandedPin = new PartLibPinInstance (pin);
                  expandedPin.Name = expandedPin.PinName + i.ToString ();
                  expandedPins.Add (expandedPin);
               }
            }
            else
            {
               expandedPins.Add (pin);
            }
         }

         return expandedPins;
      }

      /// <summary>
      ///    Returns whether the pin name for genration is taken from the cardinality info or from the internal data in gatelib.
      /// </summary>
      /// <param name="pin">Pin instance.</param>
      /// <returns>Result.</returns>
      private static bool UseCardinalityInfoForPinNameGeneration (IPartLibPinInstance pin)
      {
         // The is no cardinality info for pins with type 0 or 1 -> use pin name from gatelib.
         // The template has a cardinality info -> use this for determination of number of pins instanes.

         return !((string.IsNullOrEmpty (pin.TemplateReferenceCardinality)) || (pin.CardIsZeroOrOne));
      }

      /// <summary>
      ///    Returns the cardinality info from template list using name reference in pin.
      /// </summary>
      /// <param name="pin">Pin.</param>
      /// <param name="lowerBorder">Lower border of instance index for expanded set of pins.</param>
      /// <param name="upperBorder">Upper border of instance index for expanded set of pins.</param>
      private void GetCardinalityInfo (IPartLibPinInstance pin, out int lowerBorder, out int upperBorder)
      {
         string cardName = pin.TemplateReferenceCardinality;
         // The first template whose name matches, ignoring case, wins, so any later duplicates are
         // ignored.
         ITemplateCardinality tempCard = m_TemplateCardinalities.FirstOrDefault (card => string.Equals (card.Name, cardName, StringComparison.InvariantCultureIgnoreCase));
         if (tempCard == null)
            throw new TextLadException (string.Format ("Pin '{0}' of Gate '{1}' has a template cardinality '{2}'. But there are no further information regarding this template.", pin.Name, m_GateName, pin.TemplateReferenceCardinality));

         // Indices normally run from 1 to the cardinality. For example, a value of 3 gives
         // suffixes 1, 2 and 3.
         lowerBorder = 1;
         upperBorder = tempCard.Value; ;

         // These gates use zero-based indices. For example, a value of 3 gives suffixes 0, 1 and
         // 2. The gate name compared here is the one passed in, which may already be the negated
         // or joker name.
         switch (m_GateName.ToLowerInvariant ())
         {
            case "switch":
            case "mux":
            case "jmplist":
            case "demux":
               lowerBorder = 0;
               upperBorder = tempCard.Value - 1;
               break;
            default:
               break;
         }
      }

      #region private members

      //Name of the gate.
      private string m_GateName;

      //Template cardinalities.
      private IEnumerable<ITemplateCardinality> m_TemplateCardinalities;

      //Pin names without number expansion.
      private IEnumerable<IPartLibPinInstance> m_NamedPins;

      #endregion private members
   }
}
