namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.Interface
{
    using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;

    /// <summary>
    /// Builds the creators that fill one network writer. Wires, calls and instructions also need
    /// the FLD network, while parts, labels and references need only the writer.
    /// </summary>
    internal interface ITextLadElementProvider
    {
        /// <summary>
        /// Creates a <see cref="IPartsCreator"/> to transform compile unit parts into *100# etc.
        /// </summary>
        /// <param name="networkWriter">The network writer to write into</param>
        IPartsCreator CreatePartsCreator(IExchangeNetCurrent networkWriter);

        /// <summary>
        /// Creates a <see cref="ILabelsCreator"/> to transform compile unit labels into *100# etc.
        /// </summary>
        /// <param name="networkWriter">The network writer to write into</param>
        ILabelsCreator CreateLabelsCreator(IExchangeNetCurrent networkWriter);

        /// <summary>
        /// Creates a <see cref="IReferencesCreator"/> to transform compile unit references into *100# etc.
        /// </summary>
        /// <param name="networkWriter">The network writer to write into</param>
        IReferencesCreator CreateReferencesCreator(IExchangeNetCurrent networkWriter);

        /// <summary>
        /// Creates a <see cref="IWiresCreator"/> to transform compile unit wires into *100# etc.
        /// </summary>
        /// <param name="networkWriter">The network writer to write into</param>
        /// <param name="fldNet">The FLD Network instance<see cref="IFLDNet"/></param>
        IWiresCreator CreateWiresCreator(IExchangeNetCurrent networkWriter, IFLDNet fldNet);

        /// <summary>
        /// Creates a <see cref="ICallPartsCreator"/> to transform compile unit call parts into *100# etc.
        /// </summary>
        /// <param name="networkWriter">The network writer to write into</param>
        /// <param name="fldNet">The FLD Network instance<see cref="IFLDNet"/></param>
        ICallPartsCreator CreateCallPartsCreator(IExchangeNetCurrent networkWriter, IFLDNet fldNet);

        /// <summary>
        /// Creates a <see cref="IInstructionPartsCreator"/> to transform compile unit instructions parts into *100# etc.
        /// </summary>
        /// <param name="networkWriter">The network writer to write into</param>
        /// <param name="fldNet">The FLD Network instance<see cref="IFLDNet"/></param>
        IInstructionPartsCreator CreateInstructionPartsCreator(IExchangeNetCurrent networkWriter, IFLDNet fldNet);
    }
}
