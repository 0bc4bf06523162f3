/*
 * Builds the chain of exchange objects for a Text-LAD export and delivers the produced text
 * through the caller's StringExchange callback. Create wires a TextLadBuilder and its factory into
 * the services of LadContentToTextLadContentManager and asks that manager for the innermost
 * exchange. It then wraps that exchange in a part-scale converter and wraps the result in a
 * logger, so the returned object is the logger around the converter around the manager's exchange.
 * IServices supplies every dependency, and Convert maps this class's name-provider enum onto the
 * manager's own.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartScaleToScale_X.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Current;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export
{
    internal static class TextLadExportManager
    {
        /// <summary>
        /// Selects which operand naming the export uses; it mirrors
        /// LadContentToTextLadContentManager.TextLadOperandNameProviderKind and is translated by
        /// Convert, so a new value must be added to both enums and to Convert.
        /// </summary>
        public enum TextLadOperandNameProviderKind
        {
            TextLadNames,
            TiaNames
        }

        /// <summary>
        /// Everything Create needs; the same TextLadErrorLogger is handed to both the builder
        /// factory and the content manager services, so all their messages land in one logger.
        /// </summary>
        public interface IServices
        {
            Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager IdentManager { get; }

            Action<string> StringExchange { get; }

            IErrorFeedback FLDErrorFeedback { get; }

            ITextLadErrorLogger TextLadErrorLogger { get; }

            int NetId { get; }

            ICompileUnit CompileUnit { get; }

            TextLadOperandNameProviderKind TextLadOperandNameProviderEnumKind { get; }

            IOperandTypeStringConverter OperandTypeStringConverter { get; }

            ProgrammingLanguage Language { get; }

            VELVOTROInfo PLCInfo { get; }

            string TextLadLinePrefix { get; }
        }

        #region Internal interface

        public static IExchangeFLDContentCurrent Create(IServices services)
        {
            if (services == null)
            {
                throw new ArgumentNullException(nameof(services));
            }

            // The builder receives StringExchange, so its text reaches the caller through that
            // callback; the scenario is fixed to SerializationSzenario.TextFLD, and both wrappers
            // below reuse it through Szenario.
            LadContentToTextLadContentManagerServices ladContentToTextLadContentManagerServices = new LadContentToTextLadContentManagerServices(
                new TextLadBuilder(new TextLadBuilderServices(services.StringExchange,
                                                              new TextLadBuilderFactory(services.TextLadErrorLogger,
                                                              services.Language,
                                                              services.TextLadLinePrefix,
                                                              services.CompileUnit),
                                                              services.TextLadErrorLogger)),
                                                              services.IdentManager,
                                                              services.TextLadErrorLogger,
                                                              services.NetId,
                                                              services.OperandTypeStringConverter,
                                                              services.Language,
                                                              services.PLCInfo,
                                                              Convert(services.TextLadOperandNameProviderEnumKind),
                                                              SerializationSzenario.TextFLD);

            IExchangeFLDContentCurrent exchangeFLDContentCurrent = LadContentToTextLadContentManager.Create(ladContentToTextLadContentManagerServices);

            // The scale converter sits directly around the manager's exchange and shares the FLD
            // error feedback and scenario with it.
            exchangeFLDContentCurrent = new FLDPartScaleToScale_XCurrent(services.FLDErrorFeedback, exchangeFLDContentCurrent, ladContentToTextLadContentManagerServices.Szenario);
            // The logger becomes the outermost object returned to the caller, labelled with the
            // entry name, the ident manager and the net id.
            exchangeFLDContentCurrent = FLDLoggerCurrent.Create(services.FLDErrorFeedback, exchangeFLDContentCurrent, ladContentToTextLadContentManagerServices.Szenario, "TextLad_Export_Entry", services.IdentManager, services.NetId);

            return exchangeFLDContentCurrent;
        }

        /// <summary>
        /// Translates one case at a time by value name; an undefined value, for example an integer
        /// 5 cast to the enum, throws TextLadException with the message "unknown value: 5".
        /// </summary>
        private static LadContentToTextLadContentManager.TextLadOperandNameProviderKind Convert(TextLadOperandNameProviderKind textLadOperandNameProviderEnumKind)
        {
            switch(textLadOperandNameProviderEnumKind)
            {
                case TextLadOperandNameProviderKind.TextLadNames:
                    return LadContentToTextLadContentManager.TextLadOperandNameProviderKind.TextLadNames;
                case TextLadOperandNameProviderKind.TiaNames:
                    return LadContentToTextLadContentManager.TextLadOperandNameProviderKind.TiaNames;
                default:
                    string message = string.Format("unknown value: {0}", textLadOperandNameProviderEnumKind);
                    throw new TextLadException(message);
            }
        }
        #endregion
    }
}
