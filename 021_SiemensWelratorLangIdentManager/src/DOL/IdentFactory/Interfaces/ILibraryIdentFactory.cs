namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces
{
    using Automation.ObjectFrame;

    using DACPrivate.DataAbstraction;

    using DOLExternal.Ident;

    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    /// <summary>
    /// Interface of library ident factory 'subsystem'
    /// </summary>
    internal interface ILibraryIdentFactory
    {
        /// <summary>
        /// This factory method creates all instances of <see cref="IInstruction"/>
        /// found during symbol manager load process.
        /// </summary>
        /// <returns>the created ident</returns>
        IInstruction CreatePersInstructionIdent(TempInstructionData instructionTempData, ICoreObject libraryElement, bool inheritVersion);

        /// <summary>
        /// This factory method creates all instance of <see cref="IInstruction"/>, which are referenced by name string but not
        /// existing in symbol file or library scan result. The found element dependant factory method is used to create these instruction.
        /// </summary>
        IInstruction CreateTempBuiltInInstruction(string instructionString);

        /// <summary>
        /// Finds the block from the block dictionary/SW tree.<para/>
        /// and adds this instruction ident as referenced for this block.<para/>
        /// System blocks will be loaded from this config.<para/>
        /// Also this method creates the instruction identifier.
        /// </summary>
        /// <returns>The newly created identifier</returns>
        IInstruction CreateInstruction(CrossRefLocation? xrefLocation, ICoreObject block, bool inheritVersion);
        /// <summary>
        /// This factory method is called for loading blocks, which are not fully loaded and referenced via IdentId
        /// (e.g. during loading of complete BRIVOBEX files)
        /// </summary>
        /// <returns>The newly created identifier</returns>
        IIdent CreateIdentOfFoundLibBlock(CrossRefLocation? xRefLocation, string name);

        /// <summary>
        /// Factory method for instruction identifier creation by location and block number.
        /// </summary>
        /// <returns>created instruction ident</returns>
        IInstruction CreateInstruction(CrossRefLocation? xrefLocation, BlockClass blType, int blockNumber);
        
    }
}
