/*
 * Drives the export of one user block call network. AddNet gets a net converter from the factory
 * and keeps its data side. Done then converts that data, flushes the result into a net opened on
 * the library element call convertor, purges the collected data and forwards Done. These steps run
 * in that order and stop at the first one that fails.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeImpl
{
   using System;
   using DataInterface;
   using ExchangeInterface;
   using ExchangeImpl.Factory;
   using OutputModel.DataInterface;
   using LREFToTextLadCall.InputModel.ExchangeInterface;
   using ErrorLogger;

   internal class UserBlockCallConverter : IExchangeFldUserBlockCallConverter
   {
      public interface IServices
      {
         ITextLadErrorLogger TextLadErrorLogger
         {
            get;
         }

         IUserBlockCallConverterFactory UserBlockCallConverterFactory
         {
            get;
         }

         IExchangeFldLibraryElementCallConvertor NetLibraryElementCallConvertor
         {
            get;
         }
      }

      /// <summary>
      /// AddNet sets this field, and a later AddNet replaces it, so Done converts only the last
      /// net.
      /// </summary>
      private INetUserBlockCallData m_NetUserBlockCallData;
      private readonly IExchangeFldLibraryElementCallConvertor m_NetLibraryElementCallConvertor;
      private readonly IUserBlockCallConverterFactory m_BlockCallConverterFactory;

      public UserBlockCallConverter(IServices services)
      {
         if (services == null)
         {
            throw new ArgumentNullException(nameof(services));
         }
         m_NetLibraryElementCallConvertor = services.NetLibraryElementCallConvertor;
         m_BlockCallConverterFactory = services.UserBlockCallConverterFactory;
      }

      IExchangeNetUserBlockCallConverter IExchangeFldUserBlockCallConverter.AddNet()
      {
         IFldElement<IExchangeNetUserBlockCallConverter, INetUserBlockCallData> pair = m_BlockCallConverterFactory.CreateNet();
         m_NetUserBlockCallData = pair.Access;
         return pair.Exchange;
      }

      bool IExchangeFldUserBlockCallConverter.Done()
      {
         // When no net was added, nothing is converted and the library element convertor's Done is
         // not called.
         if (m_NetUserBlockCallData == null)
         {
            return true;
         }

         // The target net is opened before conversion so that the flush has somewhere to write.
         IExchangeNetLibraryElementCallConvertor netLibraryElementCallConvertor = m_NetLibraryElementCallConvertor.AddNet();
         INetUserBlockCallOutputData netLibraryElementCallData = m_BlockCallConverterFactory.CreateCrefConverter(m_NetUserBlockCallData).Convert();
         // The && chain short-circuits. A failed flush skips both the purge and the forwarded
         // Done, and a failed purge skips the forwarded Done.
         return m_BlockCallConverterFactory.CreateFlush().FlushData(netLibraryElementCallData, netLibraryElementCallConvertor) && Purge() && ForwardDone();
      }

      private bool Purge()
      {
         return m_NetUserBlockCallData.Purge();
      }

      private bool ForwardDone()
      {
         return m_NetLibraryElementCallConvertor.Done();
      }
   }
}
