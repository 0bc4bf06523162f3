namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeImpl
{
    using System;

    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

    /// <summary>
    /// A user block call converter services.
    /// </summary>
    internal class ExchangeUserBlockCallConverterServices : UserBlockCallConverter.IServices
    {
        /// <summary>
        /// Gets the net library element call converter.
        /// </summary>
        /// <value>
        /// The net library element call converter.
        /// </value>
        public IExchangeFldLibraryElementCallConvertor NetLibraryElementCallConvertor { get; }

        /// <summary>
        /// Gets the ident manager.
        /// </summary>
        /// <value>
        /// The ident manager.
        /// </value>
        public IIdentManager IdentManager { get; }

        /// <summary>
        /// Gets the user block call converter factory.
        /// </summary>
        /// <value>
        /// The user block call converter factory.
        /// </value>
        public IUserBlockCallConverterFactory UserBlockCallConverterFactory { get; }

        /// <summary>
        /// Gets the textLad error logger.
        /// </summary>
        /// <value>
        /// The textLad error logger.
        /// </value>
        public ITextLadErrorLogger TextLadErrorLogger { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExchangeUserBlockCallConverterServices" /> class.
        /// </summary>
        /// <param name="netLibraryElementCallConvertor">The NETLibraryElement call convertor.</param>
        /// <param name="identManager">The ident manager.</param>
        /// <param name="textLadErrorLogger">The textLad error logger.</param>
        /// <param name="factory">The factory.</param>
        public ExchangeUserBlockCallConverterServices(IExchangeFldLibraryElementCallConvertor netLibraryElementCallConvertor, IIdentManager identManager, ITextLadErrorLogger textLadErrorLogger, IUserBlockCallConverterFactory factory)
        {
            // Each dependency is checked here so that a missing service fails at construction,
            // naming the parameter, rather than later during conversion.
            NetLibraryElementCallConvertor = netLibraryElementCallConvertor ?? throw new ArgumentNullException(nameof(netLibraryElementCallConvertor));
            IdentManager = identManager ?? throw new ArgumentNullException(nameof(identManager));
            TextLadErrorLogger = textLadErrorLogger ?? throw new ArgumentNullException(nameof(textLadErrorLogger));
            // The factory parameter name differs from the property name, so the exception reports
            // "factory".
            UserBlockCallConverterFactory = factory ?? throw new ArgumentNullException(nameof(factory));
        }
    }
}
