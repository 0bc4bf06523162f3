/*
 * Collects one net at a time and converts it when Done is called. AddNet asks the factory for a
 * new net object, keeps its read side and returns its write side for the caller to fill. Done then
 * opens a net on the text LAD builder, runs the factory's LREF converter over the kept net and
 * flushes the result into that builder net. Finally it purges the input data and forwards Done to
 * the builder. Calling Done before any AddNet does nothing and returns true.
 */
using System;
using System.Text;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.OutputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeImpl
{
    /// <summary>
    /// <see cref="IExchangeFldLibraryElementCallConvertor"/>
    /// </summary>
    internal class LibraryElementCallConvertor : IExchangeFldLibraryElementCallConvertor
    {
        #region interface IServices

        /// <summary>
        /// services interface for dependencies
        /// </summary>
        public interface IServices
        {
            /// <summary>
            /// equal to nextstageout 
            /// </summary>
            IExchangeFldTextLadBuilder FldTextLadBuilder
            {
                get;
            }

            /// <summary>
            /// data factory
            /// </summary>
            ILibraryElementCallConverterFactory LibraryElementCallConverterFactory
            {
                get;
            }
        }
        
        #endregion

        #region Dependency

        private IServices Services
        {
            get;
        }
        #endregion

        /// <summary>
        /// Read side of the most recent net from AddNet. A later AddNet replaces it, so only that
        /// net is converted by Done.
        /// </summary>
        private INetLibraryElementCallData LibraryElementCallConverterNet { get; set; }

        
        private IExchangeFldTextLadBuilder FldTextLadBuilder => Services.FldTextLadBuilder;


        public LibraryElementCallConvertor(IServices services)
        {
            // Null services are rejected here, so the rest of the class uses Services without
            // checks.
            Services = services ?? throw new ArgumentNullException(nameof(services));
        }

        public IExchangeNetLibraryElementCallConvertor AddNet()
        {
            var net = Services.LibraryElementCallConverterFactory.CreateNet();
            // The same net is kept as its data view while the caller writes through the exchange
            // view returned below.
            LibraryElementCallConverterNet = net.Access;
            return net.Exchange;
        }

        public bool Done()
        {
            // No net was added, so there is nothing to convert; the builder's Done is not called
            // in this case.
            if (LibraryElementCallConverterNet == null)
            {
                return true;
            }
         
            var nextNet = FldTextLadBuilder.AddNet();
            var data = Services.LibraryElementCallConverterFactory.CreateLRefConverter(LibraryElementCallConverterNet).Convert();
            var flusher = Services.LibraryElementCallConverterFactory.CreateFlush();

            var result = flusher.FlushData(data, nextNet);

            // && short-circuits: if the flush fails, the net is not purged and Done is not
            // forwarded, and if purging fails, the builder's Done is skipped.
            result = result && Purge() && ForwardDone();
            return result;
        }

        private bool Purge()
        {
            return LibraryElementCallConverterNet.Purge();
        }

        private bool ForwardDone()
        {
            return FldTextLadBuilder.Done();
        }
    }
}
