/*
 * Collects the content of one network for user block call conversion. Each Add method asks the
 * factory for a paired converter, keeps its data side as the network label or in the parts, wires
 * or references list, and returns its exchange side for the caller to fill. The object serves as
 * both sides of its own IFldElement pair, so callers write through the exchange interface and a
 * converter later reads the same state through INetUserBlockCallData. Purge ends its use: it
 * purges the parts and wires and then clears all state.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeImpl
{
   using System;
   using System.Collections.Generic;
   using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
   using DataInterface;
   using ExchangeInterface;
   using ExchangeImpl.Factory;

   internal class NetUserBlockCallConverter : IExchangeNetUserBlockCallConverter, INetUserBlockCallData, 
                                              IPurgeDataTextLad, IFldElement<IExchangeNetUserBlockCallConverter, INetUserBlockCallData>
   {
      /// <summary>
      /// The Add methods fill these lists in the order they are called, and readers see that order
      /// through INetUserBlockCallData. Purge sets all three lists to null.
      /// </summary>
      private IList<IWireUserBlockCallData> m_Wires;
      private IList<IPartUserBlockCallBaseData> m_Parts;
      private IList<IReferenceUserBlockData> m_References;
      /// <summary>
      /// Holds only the latest label, because each AddNetworkLabel call replaces the previous one.
      /// </summary>
      private IReferenceUserBlockData m_NetworkLabel;
      private readonly IUserBlockCallConverterFactory m_BlockCallConverterFactory;
      private ProgrammingLanguage m_ProgrammingLanguage;

      IList<IPartUserBlockCallBaseData> INetUserBlockCallData.Parts
      {
         get { return m_Parts; }
      }

      IList<IWireUserBlockCallData> INetUserBlockCallData.Wires
      {
         get { return m_Wires; }
      }

      IList<IReferenceUserBlockData> INetUserBlockCallData.References
      {
         get { return m_References; }
      }

      IReferenceUserBlockData INetUserBlockCallData.NetworkLabel
      {
         get { return m_NetworkLabel; }
      }

      ProgrammingLanguage INetUserBlockCallData.ProgrammingLanguage
      {
         get { return m_ProgrammingLanguage; }
      }

      /// <summary>
      /// Both sides of the pair are this same object, so the factory can return it as a plain
      /// IFldElement while writers and readers each see a different interface.
      /// </summary>
      IExchangeNetUserBlockCallConverter IFldElement<IExchangeNetUserBlockCallConverter, INetUserBlockCallData>.Exchange
      {
         get { return this; }
      }

      INetUserBlockCallData IFldElement<IExchangeNetUserBlockCallConverter, INetUserBlockCallData>.Access 
      {
         get { return this; }
      }

      public NetUserBlockCallConverter(IUserBlockCallConverterFactory userBlockCallConverterFactory)
      {
         // Fails when the object is built rather than at the first Add call, since every Add
         // method needs the factory.
         m_BlockCallConverterFactory = userBlockCallConverterFactory ?? throw new ArgumentNullException(nameof(userBlockCallConverterFactory));
         m_Parts = new List<IPartUserBlockCallBaseData>();
         m_Wires = new List<IWireUserBlockCallData>();
         m_References = new List<IReferenceUserBlockData>();
      }

      /// <summary>
      /// Stores the language as given and reports success in every case.
      /// </summary>
      bool IExchangeNetUserBlockCallConverter.AddLanguage(ProgrammingLanguage programmingLanguage)
      {
         m_ProgrammingLanguage = programmingLanguage;
         return true;
      }

      IExchangeReferenceUserBlockCallConverter IExchangeNetUserBlockCallConverter.AddNetworkLabel()
      {
         IFldElement<IExchangeReferenceUserBlockCallConverter, IReferenceUserBlockData> pair = m_BlockCallConverterFactory.CreateNetworkLabelUserBlockCallConverter();
         m_NetworkLabel = pair.Access;
         return pair.Exchange;
      }

      IExchangeTextLadCallPartUserBlockCallConverter IExchangeNetUserBlockCallConverter.AddTextLadCallPart()
      {
         IFldElement<IExchangeTextLadCallPartUserBlockCallConverter, ITextLadCallPartUserBlockCallData> pair = m_BlockCallConverterFactory.CreateTextLadCallPartUserBlockCallConverter();
         // The three part kinds share one list, so their order relative to each other is the order
         // in which AddTextLadCallPart, AddCallPart and AddInstructionPart were called.
         m_Parts.Add(pair.Access);
         return pair.Exchange;
      }

      IExchangeCallPartUserBlockCallConverter IExchangeNetUserBlockCallConverter.AddCallPart()
      {
         IFldElement<IExchangeCallPartUserBlockCallConverter, ICallPartUserBlockCallData> pair = m_BlockCallConverterFactory.CreateCallPartUserBlockCallConverter();
         m_Parts.Add(pair.Access);
         return pair.Exchange;
      }

      IExchangeInstructionPartUserBlockCallConverter IExchangeNetUserBlockCallConverter.AddInstructionPart()
      {
         IFldElement<IExchangeInstructionPartUserBlockCallConverter, IInstructionPartUserBlockCallData> pair = m_BlockCallConverterFactory.CreateInstructionPartUserBlockCallConverter();
         m_Parts.Add(pair.Access);
         return pair.Exchange;
      }

      IExchangeReferenceUserBlockCallConverter IExchangeNetUserBlockCallConverter.AddReference()
      {
         IFldElement<IExchangeReferenceUserBlockCallConverter, IReferenceUserBlockData> pair = m_BlockCallConverterFactory.CreateReferenceUserBlockCallConverter();
         m_References.Add(pair.Access);
         return pair.Exchange;
      }

      IExchangeWireUserBlockCallConverter IExchangeNetUserBlockCallConverter.AddWire()
      {
         IFldElement<IExchangeWireUserBlockCallConverter, IWireUserBlockCallData> pair = m_BlockCallConverterFactory.CreateWireUserBlockCallConverter();
         m_Wires.Add(pair.Access);
         return pair.Exchange;
      }

      bool IPurgeDataTextLad.Purge()
      {
         // The non-short-circuit &= purges every part and wire even after one of them reports
         // failure. The result is true only if all of them succeeded.
         bool hasSucceeded = true;
         foreach (IPartUserBlockCallBaseData part in m_Parts)
         {
            hasSucceeded &= part.Purge();
         }

         foreach (IWireUserBlockCallData wire in m_Wires)
         {
            hasSucceeded &= wire.Purge();
         }

         // References and the network label are dropped without being purged themselves. The lists
         // are null from here on, so no Add call or list read may follow a purge.
         m_NetworkLabel = null;
         m_Parts = null;
         m_Wires = null;
         m_References = null;
         // Resets the language to the zero value of its enum.
         m_ProgrammingLanguage = 0;

         return hasSucceeded;
      }
   }
}
