namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface
{
    /// <summary>
    /// Groups the creators a network element visitor needs, so each visited element type goes to
    /// its own creator.
    /// </summary>
    internal interface INetworkElementsCreatorContext
    {
        /// <summary>
        /// Gets the <see cref="ILabelsCreator" /> to create a label.
        /// </summary>
        ILabelsCreator LabelsCreator { get; }

        /// <summary>
        /// Gets the <see cref="IPartsCreator" /> to create a part.
        /// </summary>
        IPartsCreator PartsCreator { get; }

        /// <summary>
        /// Gets the <see cref="ICallPartsCreator" /> to create a callPart.
        /// </summary>
        ICallPartsCreator CallPartsCreator { get; }

        /// <summary>
        /// Gets the <see cref="IInstructionPartsCreator" /> to create a instructionPart.
        /// </summary>
        IInstructionPartsCreator InstructionPartsCreator { get; }

        /// <summary>
        /// Gets the <see cref="IReferencesCreator" /> to create a reference.
        /// </summary>
        IReferencesCreator ReferencesCreator { get; }
    }
}
