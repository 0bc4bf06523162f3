/*
 * Implements ExchangeFldPartConvertManager.IServices as a fixed bundle of five dependencies: a
 * user block call converter, an error logger, part library access, an element factory and an
 * output distributor. Each one is handed in and null-checked in the constructor, then exposed
 * through read-only properties. Two factory methods build a new part converter or wire converter
 * on every call instead of keeping one. The part converter is given the same error logger stored
 * here, so it reports errors through the same logger.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.Convert.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.Convert.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeImpl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeImpl
{
    internal class ExchangeFldPartConvertManagerServices :
        ExchangeFldPartConvertManager.IServices
    {
        /// <summary>
        /// Get-only auto-properties are assigned exactly once in the constructor and can never be
        /// replaced, so every consumer of one services object sees the same instances.
        /// </summary>
        public IExchangeFldUserBlockCallConverter FldUserBlockCallConverter
        {
            get;
        }

        public ITextLadErrorLogger TextLadErrorLogger
        {
            get;
        }

        public IPartLibAccess PartLibAccess
        {
            get;
        }

        public IPartFldElementFactory ElementFactory
        {
            get;
        }

        public IPartConverterOutputDistributor OutputDistributor
        {
            get;
        }

        /// <summary>
        /// Returns a new converter on each call, never a cached one, and passes it the error logger
        /// held by this object.
        /// </summary>
        public IPartToCallPartConverter CreatePartConverter()
        {
            return new PartToCallPartConverter(TextLadErrorLogger);
        }

        /// <summary>
        /// Also a fresh instance per call; the wire converter takes no dependencies, so nothing
        /// held here reaches it.
        /// </summary>
        public IWireConverter CreateWireConverter()
        {
            return new WireConverter();
        }

        public ExchangeFldPartConvertManagerServices(IExchangeFldUserBlockCallConverter fldUserBlockCallConverter, ITextLadErrorLogger textLadErrorLogger, IPartLibAccess partLibAccess, IPartFldElementFactory fldElementFactory, IPartConverterOutputDistributor outputDistributor)
        {
            // Arguments are checked in parameter order; the first null one throws
            // ArgumentNullException naming that parameter, and the object is never constructed.
            // The parameter fldElementFactory backs the ElementFactory property.
            FldUserBlockCallConverter = fldUserBlockCallConverter ?? throw new ArgumentNullException("fldUserBlockCallConverter");
            TextLadErrorLogger = textLadErrorLogger ?? throw new ArgumentNullException("textLadErrorLogger");
            PartLibAccess = partLibAccess ?? throw new ArgumentNullException("partLibAccess");
            ElementFactory = fldElementFactory ?? throw new ArgumentNullException("fldElementFactory");
            OutputDistributor = outputDistributor ?? throw new ArgumentNullException("outputDistributor");
        }
    }
}
