/*
 * Assembles the export chain that turns ladder net content into text-ladder content, and supplies
 * the settings that chain needs. Create builds the converters from the inside out. The library
 * element call converter wraps the text-ladder builder, the user block call converter wraps it,
 * the part convert manager wraps that, and the operand reference manager wraps the part manager.
 * Two power-rail decorators are then stacked on top, open-branch removal first and
 * empty-power-rail addition last, and the outermost one is returned. One operand name provider and
 * the shared error logger are handed to several layers, so all of them name operands the same way
 * and report to the same logger.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeImpl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeImpl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.ExchangeImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.ExchangeImpl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeImpl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.RemoveOpenbranch;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.TextLadOperandName;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.TextLadOperandName.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent
{
    internal static class LadContentToTextLadContentManager
    {
        /// <summary>
        /// Bundles everything Create reads; LadContentToTextLadContentManagerServices below is the
        /// implementation, and it checks the reference arguments for null.
        /// </summary>
        public interface IServices
        {
            IExchangeFldTextLadBuilder FldTextLadBuilder { get; }
            IIdentManager IdentManager { get; }
            ITextLadErrorLogger TextLadErrorLogger { get; }
            SerializationSzenario Szenario { get; }
            TextLadOperandNameProviderKind TextLadOperandNameProviderEnumKind { get; }
            int NetId { get; }
            IOperandTypeStringConverter OperandTypeStringConverter { get; }
            Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage Language { get; }
            VELVOTROInfo PLCInfo { get; }
        }

        /// <summary>
        /// Chooses which operand name provider Create builds: TextLadNames gives
        /// TextLadOperandNameProvider and TiaNames gives TiaOperandNameProvider.
        /// </summary>
        public enum TextLadOperandNameProviderKind
        {
            TextLadNames,
            TiaNames
        }

        /// <summary>
        /// Each call constructs new converter objects; only the objects taken from services and
        /// GateLib.Instance are reused across calls.
        /// </summary>
        public static IExchangeFLDContentCurrent Create(IServices services)
        {
            if (services == null)
            {
                throw new System.ArgumentNullException("services");
            }
            // Created once and passed to the library element call factory, the user block call
            // factory and the operand reference manager. An unknown kind therefore fails here,
            // before any converter exists.
            var textLadOperandNameProvider = GetTextLadOperandNameProvider(services.TextLadOperandNameProviderEnumKind);
            // Nesting order matters: each converter receives the one inside it as a constructor
            // argument, so the innermost LibraryElementCallConvertor is the only layer given the
            // text-ladder builder directly. The gate library adapter is built from
            // GateLib.Instance plus the target language and PLC info.
            var textLadORefConnectionsCreator = new ORefConverterManager(new ORefConverterManagerServices(
                new ExchangeFldPartConvertManager(new ExchangeFldPartConvertManagerServices(
                    new UserBlockCallConverter(new ExchangeUserBlockCallConverterServices(
                        new LibraryElementCallConvertor(new ExchangeLibraryElementCallConverterServices(
                            services.FldTextLadBuilder,
                            new LibraryElementCallConverterFactory(services.IdentManager, services.OperandTypeStringConverter, textLadOperandNameProvider, services.NetId))),
                        services.IdentManager,
                        services.TextLadErrorLogger,
                        new UserBlockCallConverterFactory(services.IdentManager, textLadOperandNameProvider))),
                    services.TextLadErrorLogger,
                    new FldGateLibAdapter(new FldGateLibAdapterServices(GateLib.Instance, services.Language, services.PLCInfo)),
                    new PartFldElementFactory(services.TextLadErrorLogger),
                    new PartConverterOutputDistributor())),
                services.IdentManager,
                services.TextLadErrorLogger,
                new FldElementFactory(services.TextLadErrorLogger),
                textLadOperandNameProvider));
            // Wraps the operand reference manager; it gets the logger's FLDErrorFeedback rather
            // than the logger itself, together with the scenario from services.
            var emptyPowerRailRemover = new FLDRemoveOpenbranchFromEmptyPowerrail(services.TextLadErrorLogger.FLDErrorFeedback, textLadORefConnectionsCreator, services.Szenario);
            // Built last, around the open-branch remover, so this is the outer layer that callers
            // of Create receive.
            var resultExchangeAfterAddEmptyPowerrailDecorator = new DOL.TextLad.Export.LadContentToTextLadContent.AddEmptyPowerrail.FLDAddEmptyPowerrail(services.TextLadErrorLogger.FLDErrorFeedback, emptyPowerRailRemover, services.Szenario);

            return resultExchangeAfterAddEmptyPowerrailDecorator;
        }

        private static ITextLadOperandNameProvider GetTextLadOperandNameProvider(TextLadOperandNameProviderKind textLadOperandNameProviderEnumKind)
        {
            switch (textLadOperandNameProviderEnumKind)
            {
                case TextLadOperandNameProviderKind.TextLadNames:
                    return new TextLadOperandNameProvider();
                case TextLadOperandNameProviderKind.TiaNames:
                    return new TiaOperandNameProvider();
                // Reached only by values outside the two named members, for example an integer
                // cast to the enum. It throws TextLadException naming the value instead of
                // returning null.
                default:
                    {
                        throw new TextLadException(string.Format("unknown value: {0}", textLadOperandNameProviderEnumKind));
                    }
            }
        }
    }

    /// <summary>
    /// Plain holder for the Create inputs; every value is fixed once the constructor returns.
    /// </summary>
    internal class LadContentToTextLadContentManagerServices : LadContentToTextLadContentManager.IServices
    {
        /// <summary>
        /// The name provider kind defaults to TextLadNames and the scenario to TextFLD, so a caller
        /// that passes only the first seven arguments gets text-ladder naming in the TextFLD
        /// scenario.
        /// </summary>
        public LadContentToTextLadContentManagerServices(
            IExchangeFldTextLadBuilder fldTextLadBuilder,
            IIdentManager identManager,
            ITextLadErrorLogger textLadErrorLogger,
            int netId,
            IOperandTypeStringConverter operandTypeStringConverter,
            Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language,
            VELVOTROInfo plcInfo,
            LadContentToTextLadContentManager.TextLadOperandNameProviderKind textLadOperandNameProviderKind = LadContentToTextLadContentManager.TextLadOperandNameProviderKind.TextLadNames,
            SerializationSzenario szenario = SerializationSzenario.TextFLD)
        {
            // Each reference argument is checked with a throw expression, so a null fails
            // construction with ArgumentNullException naming that parameter. netId, language, the
            // provider kind and the scenario are stored without checks.
            FldTextLadBuilder  = fldTextLadBuilder  ?? throw new System.ArgumentNullException(nameof(fldTextLadBuilder));
            IdentManager       = identManager       ?? throw new System.ArgumentNullException(nameof(identManager));
            TextLadErrorLogger = textLadErrorLogger ?? throw new System.ArgumentNullException(nameof(textLadErrorLogger));
            NetId              = netId;
            OperandTypeStringConverter = operandTypeStringConverter ?? throw new System.ArgumentNullException(nameof(operandTypeStringConverter));
            Language           = language;
            PLCInfo            = plcInfo ?? throw new System.ArgumentNullException(nameof(plcInfo));
            TextLadOperandNameProviderEnumKind = textLadOperandNameProviderKind;

            Szenario = szenario;

        }
        public IExchangeFldTextLadBuilder FldTextLadBuilder { get; }
        public IIdentManager IdentManager { get; }
        public ITextLadErrorLogger TextLadErrorLogger { get; }
        public int NetId { get; }
        public SerializationSzenario Szenario { get; }
        public LadContentToTextLadContentManager.TextLadOperandNameProviderKind TextLadOperandNameProviderEnumKind { get; }
        public IOperandTypeStringConverter OperandTypeStringConverter { get; }
        public Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage Language { get; }
        public VELVOTROInfo PLCInfo { get; }
    }
}
