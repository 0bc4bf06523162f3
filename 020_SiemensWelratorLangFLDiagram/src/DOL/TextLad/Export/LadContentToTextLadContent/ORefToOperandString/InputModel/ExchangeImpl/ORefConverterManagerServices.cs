/*
 * Implements the manager's services by holding the collaborators passed to the constructor and
 * building one part converter input creator on each call. The operand name provider is kept
 * private because it is only used to build the id-to-name reference converter. That converter
 * receives the same ident manager that is exposed to the manager.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.ExchangeImpl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.Convert.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.Convert.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.TextLadOperandName.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.ExchangeImpl
{
    internal class ORefConverterManagerServices : ORefConverterManager.IServices
    {
        private ITextLadOperandNameProvider TextLadOperandNameProvider { get; }

        public IExchangeFldPartConvertManager FldPartConverter { get; }

        public IBaseIdentManager IdentManager { get; }

        public IFldElementFactory ElementFactory { get; }

        public ITextLadErrorLogger TextLadErrorLogger { get; }

        /// <summary>
        /// Each call builds a new input creator and a new reference converter, so each net gets its
        /// own pair, while the ident manager and the operand name provider instances are shared
        /// between them.
        /// </summary>
        public IPartConverterInputCreator CreatePartConverterInputCreatorForNet(IExchangePartToTextLadCallNet partToTextLadCallNet)
        {
            return new PartConvertorInputCreator(partToTextLadCallNet, new IdBasedToNameBasedReferenceConverter(IdentManager, TextLadOperandNameProvider));
        }

        /// <summary>
        /// The parameter order differs from the property order, with the error logger coming before
        /// the element factory; any null argument throws ArgumentNullException naming that
        /// argument.
        /// </summary>
        public ORefConverterManagerServices(
		    IExchangeFldPartConvertManager fldPartConverter,
            IBaseIdentManager identManager, 
            ITextLadErrorLogger textLadErrorLogger, 
            IFldElementFactory fldElementFactory,
            ITextLadOperandNameProvider textLadOperandNameProvider)
		{
            TextLadOperandNameProvider = textLadOperandNameProvider ??
                                         throw new ArgumentNullException(nameof(textLadOperandNameProvider));

			FldPartConverter = fldPartConverter ?? throw new ArgumentNullException(nameof(fldPartConverter));
            IdentManager = identManager ?? throw new ArgumentNullException(nameof(identManager));
            ElementFactory = fldElementFactory ?? throw new ArgumentNullException(nameof(fldElementFactory));
            TextLadErrorLogger = textLadErrorLogger ?? throw new ArgumentNullException(nameof(textLadErrorLogger));
        }
    }
}
