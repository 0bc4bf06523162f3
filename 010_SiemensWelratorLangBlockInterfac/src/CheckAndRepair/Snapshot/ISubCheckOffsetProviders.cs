using Automation = Siemens.Automation;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Snapshot
{
    /// <summary>
    /// The sub check offset provider in same target interface.
    /// </summary>
    internal interface ISubCheckOffsetProviderInSameTarget
    {
        /// <summary>
        /// Checks the specified providing offsets.
        /// </summary>
        /// <param name="providingOffsets">The providing offsets.</param>
        /// <param name="declaration">The declaration.</param>
        /// <returns><c>true</c> if ok; otherwise <c>false</c>.</returns>
        bool Check(Automation::ObjectFrame.ICoreObject providingOffsets, IDeclaration declaration);

        /// <summary>
        /// Repairs the snapshot by setting the offset provider of the declaration in the given snapshot target container.
        /// </summary>
        /// <param name="providingOffsets">The providing offsets.</param>
        /// <param name="snapshot">The snapshot.</param>
        /// <param name="declaration">The declaration.</param>
        void Repair(Automation::ObjectFrame.ICoreObject providingOffsets, Automation::ObjectFrame.ICoreObject snapshot, IDeclaration declaration);
    }

    /// <summary>
    /// The sub check offset provider links interface.
    /// </summary>
    internal interface ISubCheckOffsetProviderLinks
    {
        /// <summary>
        /// Checks the specified providing offsets.
        /// </summary>
        /// <param name="providingOffsets">The providing offsets.</param>
        /// <param name="decl">The declaration.</param>
        /// <returns><c>true</c> if ok; otherwise <c>false</c>.</returns>
        bool Check(Automation::ObjectFrame.ICoreObject providingOffsets, IDeclaration decl);

        /// <summary>
        /// Repairs the snapshot by setting the offset provider to the declaration block.
        /// </summary>
        /// <param name="providingOffsets">The providing offsets.</param>
        /// <param name="decl">The declaration.</param>
        void Repair(Automation::ObjectFrame.ICoreObject providingOffsets, IDeclaration decl);
    }

    /// <summary>
    /// The sub check offset provider offsets interface.
    /// </summary>
    internal interface ISubCheckOffsetProviderOffsets
    {
        /// <summary>
        /// Checks the specified providing offsets.
        /// </summary>
        /// <param name="providingOffsets">The providing offsets.</param>
        /// <returns><c>true</c> if offsets is valid; otherwise <c>false</c>.</returns>
        bool Check(Automation::ObjectFrame.ICoreObject providingOffsets);

        /// <summary>
        /// Repairs the specified data block by triggering an invalid last change date in the snapshot block data.
        /// </summary>
        /// <param name="dataBlock">The data block.</param>
        /// <param name="snapshot">The snapshot.</param>
        /// <param name="providingOffsets">The providing offsets.</param>
        void Repair(Automation::ObjectFrame.ICoreObject dataBlock, Automation::ObjectFrame.ICoreObject snapshot, Automation::ObjectFrame.ICoreObject providingOffsets);
    }

    /// <summary>
    /// The sub check source block of instance db interface.
    /// </summary>
    internal interface ISubCheckSourceBlockOfInstanceDb
    {
        /// <summary>
        /// Checks the specified declaration.
        /// </summary>
        /// <param name="declaration">The declaration.</param>
        /// <returns><c>true</c> if valid; otherwise <c>false</c>.</returns>
        bool Check(IDeclaration declaration);

        /// <summary>
        /// Repairs the specified data block by triggering an invalid last change date in the snapshot block data.
        /// </summary>
        /// <param name="dataBlock">The data block.</param>
        /// <param name="snapshot">The snapshot.</param>
        /// <param name="providingOffsets">The providing offsets.</param>
        void Repair(Automation::ObjectFrame.ICoreObject dataBlock, Automation::ObjectFrame.ICoreObject snapshot, Automation::ObjectFrame.ICoreObject providingOffsets);
    }

    /// <summary>
    /// The sub check structure modified equals interface.
    /// </summary>
    internal interface ISubCheckStructureModifiedEquals
    {
        /// <summary>
        /// Checks the specified snapshot.
        /// </summary>
        /// <param name="snapshot">The snapshot.</param>
        /// <param name="providingOffsets">The providing offsets.</param>
        /// <returns><c>true</c> if valid; otherwise <c>false</c>.</returns>
        bool Check(Automation::ObjectFrame.ICoreObject snapshot, Automation::ObjectFrame.ICoreObject providingOffsets);

        /// <summary>
        /// Repairs the specified data block by triggering an invalid last change date in the snapshot block data.
        /// </summary>
        /// <param name="dataBlock">The data block.</param>
        /// <param name="snapshot">The snapshot.</param>
        /// <param name="providingOffsets">The providing offsets.</param>
        void Repair(Automation::ObjectFrame.ICoreObject dataBlock, Automation::ObjectFrame.ICoreObject snapshot, Automation::ObjectFrame.ICoreObject providingOffsets);
    }
}
