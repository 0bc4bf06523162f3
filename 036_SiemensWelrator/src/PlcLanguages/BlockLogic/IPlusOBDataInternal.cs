using Siemens.Welrator.Lang.Blocks.DOL;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Common.Attributes;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Internal interface for IPlusOBData that breaks the dependecy between data block and language
    /// </summary>
    public interface IPlusOBDataInternal : IPlusOBData
    {
        /// <summary>
        /// Sets the OB's own interface type
        /// </summary>
        /// <param name="obType">The new type</param>
        void SetOBInterfaceType(OBInterfaceKind obType);

        /// <summary>
        /// Sets the OB's own interface type from a string parameter
        /// </summary>
        /// <param name="obType">The new type</param>
        void SetOBInterfaceType(string obType);

        /// <summary>
        /// Gets the IOBSyncCycleEventData object for the eventData
        /// </summary>
        IOBSyncCycleEventData OBSyncCycleEventData { get; }

        /// <summary>
        /// Gets if the interupt Number is equal or above the Low limit and equal or below the High limit.
        /// </summary>
        /// <param name="pip">The pip to check</param>
        /// <returns>true if the passed parameter is inside the low and high limit and both not equal to zero, false otherwise</returns>
        bool IsPipWithinValidRange(uint pip);

        /// <summary>
        /// Gets if the OB triggers an event which that needs help from the language.
        /// All interrupts needs to be mapped to their respective IRT category in the system constants.
        /// </summary>
        /// <returns>true if event requires compilation, else false</returns>
        bool NeedCompileDueToEvents();
    }
}
