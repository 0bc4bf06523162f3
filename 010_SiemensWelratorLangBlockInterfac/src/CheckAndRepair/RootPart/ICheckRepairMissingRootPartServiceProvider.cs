using Automation = Siemens.Automation;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.RootPart
{
    internal interface ICheckRepairMissingRootPartServiceProvider
    {
        /// <summary>
        /// Gets the root part from a core object.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns> The core object root. </returns>
        Automation::ObjectFrame.ICoreObject GetRootPart(Automation::ObjectFrame.ICoreObject coreObject);

        /// <summary>
        /// Gets the block of the instance data block.
        /// </summary>
        /// <param name="blockCoreObject">The block core object.</param>
        /// <returns> The core object root of the block object. </returns>
        Automation::ObjectFrame.ICoreObject GetSourceBlockOfInstanceDb(Automation::ObjectFrame.ICoreObject blockCoreObject);

        /// <summary>
        /// Determines whether the given block is a CodedFailsafe block inside the type library.
        /// </summary>
        /// <param name="coreObject">The block core object.</param>
        /// <returns><c>true</c> if the block is in the context of the type library; otherwise <c>false</c>.</returns>
        bool IsCodedFailsafeBlockInTypeLibrary(Automation::ObjectFrame.ICoreObject coreObject);
    }
}
