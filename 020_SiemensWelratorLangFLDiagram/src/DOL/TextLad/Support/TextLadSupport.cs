/*
 * Exports the network held by a compile unit as Text-LAD text and returns an error object that
 * collects logged problems. Both ITextLadSupporter entry points funnel into the private TryExport,
 * which creates error feedback and an error object, runs a pre-checker, reads the network from the
 * compile unit's XML, optionally converts it between LAD and FBD, then builds the export stack and
 * copies the network into it. The text reaches the out parameter through a callback captured by
 * that stack.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Implementation;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.TextLad;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Support
{
    internal class TextLadSupport : ITextLadSupporter
    {
        /// <summary>
        /// Mirrors TextLadExportManager.TextLadOperandNameProviderKind; Convert translates it, so
        /// both enums and Convert must change together.
        /// </summary>
        public enum TextLadOperandNameProviderKind
        {
            TextLadNames,
            TiaNames
        }

        /// <summary>
        /// CreateErrorObject must return an object that also implements ITextLadErrorLogger,
        /// because TryExport casts it and would otherwise throw InvalidCastException.
        /// </summary>
        public interface IServices
        {
            ICompileUnit CompileUnit { get; }

            ITextLadExportStackCreator TextLadExportStackCreator { get; }

            IFLDNet CreateFldNet();

            ITextLadErrorObject CreateErrorObject(IErrorFeedback errorFeedback);

            ITextLadExportPreChecker GetTextLadPreChecker(bool supportAnyLadAndAnyFbd, ITextLadErrorLogger errorLogger);
        }

        #region Private properties - dependencies

        private IServices Services { get; }

        private ICompileUnit CompileUnit => Services.CompileUnit;

        private ITextLadExportStackCreator TextLadExportStackCreator => Services.TextLadExportStackCreator;

        #endregion

        #region Public interface

        public TextLadSupport(IServices services)
        {
            Services = services ?? throw new ArgumentNullException(nameof(services));
        }

        #endregion

        #region ITextLadSupporter

        /// <summary>
        /// Plain export: the default pre-checker, TextLadNames operand names, an empty line prefix
        /// and no LAD/FBD switch.
        /// </summary>
        ITextLadErrorObject ITextLadSupporter.TryExport(out string textLad)
        {
            return TryExport(false, TextLadOperandNameProviderKind.TextLadNames,string.Empty, false, out textLad);
        }

        /// <summary>
        /// Uses the pre-checker for any LAD and FBD variant; useMostlyTiaOperandCoding picks
        /// TiaNames instead of TextLadNames.
        /// </summary>
        ITextLadErrorObject ITextLadSupporter.TryExportAnyLadAndAnyFbd(bool useMostlyTiaOperandCoding, string textLadLinePrefix, bool switchBetweenLadAndFbd, out string textFLD)
        {
            return TryExport(true, useMostlyTiaOperandCoding ? TextLadOperandNameProviderKind.TiaNames : TextLadOperandNameProviderKind.TextLadNames, textLadLinePrefix, switchBetweenLadAndFbd, out textFLD);
        }
        #endregion

        #region Private BL implementation

        private ITextLadErrorObject TryExport(bool supportAnyLadAndAnyFbd, TextLadOperandNameProviderKind textLadOperandNameProviderEnumKind, string textLadLinePrefix, bool switchBetweenLadAndFbd, out string textFLD)
        {
            // Assigned first so every early return yields an empty string.
            textFLD = string.Empty;

            IErrorFeedback errorFeedback = GetNewSerializationErrorFeedback();
            ITextLadErrorObject textLadErrorObject = Services.CreateErrorObject(errorFeedback);
            // The error object doubles as the logger, so messages from the pre-checker and from
            // this method end up in the object returned to the caller.
            ITextLadErrorLogger errorLogger = (ITextLadErrorLogger)textLadErrorObject;

            ITextLadExportPreChecker textLadPreChecker = Services.GetTextLadPreChecker(supportAnyLadAndAnyFbd, errorLogger);
            // A failed check returns before any net is created or any XML is read.
            if(textLadPreChecker.CheckIfSelectedNetworkIsValidForExport() == false)
            {
                return textLadErrorObject;
            }

            IFLDNet net = Services.CreateFldNet();
            // TextLadSupportServices creates the net with ProgrammingLanguage.Unknown, so the real
            // language is copied from the compile unit before anything reads it.
            net.Language = net.Dependency.CompileUnit.ProgrammingLanguage;
            IIdentManager identManager = net.Dependency.IdentManager;

            // The registration is disposed when the block exits, including through the early
            // returns inside it.
            using (identManager.Register())
            {
                //Deserialize XML from the compile unit
                if(net.Serialization.TryReadXmlFromCompileUnit().Error)
                {
                    errorLogger.LogMessage(TextLadMessageId.TL_INVALID_XML);
                    return textLadErrorObject;
                }

                // Only LAD or FBD variants are converted; other languages skip the switch and are
                // exported unchanged, and a failed conversion logs the same TL_INVALID_XML message
                // as a failed read.
                if(switchBetweenLadAndFbd)
                {
                    if(net.Language.IsAnyLAD() || net.Language.IsAnyFBD())
                    {
                        if(ConvertLanguageBetweenLadAndFbd(net) == false)
                        {
                            errorLogger.LogMessage(TextLadMessageId.TL_INVALID_XML);
                            return textLadErrorObject;
                        }
                    }
                }

                string textFldFromNet = string.Empty;
                // The export stack hands its text to this callback; if it is never called, textFLD
                // stays empty.
                Action<string> stringExchange = text =>
                {
                    textFldFromNet = text;
                };

                // CompileUnit.RefID becomes the net id, the net's dependencies supply the operand
                // type converter, PLC info and compile unit, and net.Language is read here, after
                // any conversion above.
                IExchangeFLDContentCurrent exchange = TextLadExportStackCreator.Create(identManager, stringExchange, errorFeedback, errorLogger, CompileUnit.RefID, Convert(textLadOperandNameProviderEnumKind), net.Dependency.OperandTypeConverter, net.Language, net.Dependency.Parent.PLC, textLadLinePrefix, net.Dependency.CompileUnit);

                // Serializes the net into the stack with the TextFLD scenario the stack was built
                // for; problems go to errorFeedback, which the returned error object wraps.
                net.Serialization.CopyTo(errorFeedback, exchange, SerializationSzenario.TextFLD);

                // Text-LAD is returned as 'out' parameter
                textFLD = textFldFromNet;
            }

            return textLadErrorObject;
        }

        /// <summary>
        /// Maps each of the four FBD variants to its LAD counterpart and back, for example
        /// FBD_S7_1200_F to LAD_S7_1200_F; returns false when no mapping applies or net.Convert
        /// fails, and true only after a successful conversion.
        /// </summary>
        private static bool ConvertLanguageBetweenLadAndFbd(IFLDNet net)
        {
            // Starts equal to the current language, so an unmapped value leaves it unchanged,
            // which the check below treats as failure.
            ProgrammingLanguage convertToLanguage = net.Language;
            switch(net.Language)
            {
                case ProgrammingLanguage.FBD:
                    convertToLanguage = ProgrammingLanguage.LAD;
                    break;
                case ProgrammingLanguage.FBD_F:
                    convertToLanguage = ProgrammingLanguage.LAD_F;
                    break;
                case ProgrammingLanguage.FBD_S7_1200:
                    convertToLanguage = ProgrammingLanguage.LAD_S7_1200;
                    break;
                case ProgrammingLanguage.FBD_S7_1200_F:
                    convertToLanguage = ProgrammingLanguage.LAD_S7_1200_F;
                    break;
                case ProgrammingLanguage.LAD:
                    convertToLanguage = ProgrammingLanguage.FBD;
                    break;
                case ProgrammingLanguage.LAD_F:
                    convertToLanguage = ProgrammingLanguage.FBD_F;
                    break;
                case ProgrammingLanguage.LAD_S7_1200:
                    convertToLanguage = ProgrammingLanguage.FBD_S7_1200;
                    break;
                case ProgrammingLanguage.LAD_S7_1200_F:
                    convertToLanguage = ProgrammingLanguage.FBD_S7_1200_F;
                    break;
            }

            if(net.Language != convertToLanguage)
            {
                bool isPlusPlc = net.Dependency.CompileUnit.Parent.PLC.IsPlusPLC;
                if(net.Convert(convertToLanguage, isPlusPlc) == false)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same one-to-one mapping as in TextLadExportManager; an undefined value throws
        /// TextLadException instead of being logged.
        /// </summary>
        private TextLadExportManager.TextLadOperandNameProviderKind Convert(TextLadOperandNameProviderKind textLadOperandNameProviderEnumKind)
        {
            switch(textLadOperandNameProviderEnumKind)
            {
                case TextLadOperandNameProviderKind.TextLadNames:
                    return TextLadExportManager.TextLadOperandNameProviderKind.TextLadNames;
                case TextLadOperandNameProviderKind.TiaNames:
                    return TextLadExportManager.TextLadOperandNameProviderKind.TiaNames;
                default:
                    string message = string.Format("unknown value: {0}", textLadOperandNameProviderEnumKind);
                    throw new TextLadException(message);
            }
        }

        /// <summary>
        /// Each call builds a new ErrorFeedback for the compile unit's parent, so feedback from one
        /// export does not carry into the next.
        /// </summary>
        private IErrorFeedback GetNewSerializationErrorFeedback()
        {
            return new ErrorFeedback(CompileUnit.Parent);
        }
        #endregion
    }
}
