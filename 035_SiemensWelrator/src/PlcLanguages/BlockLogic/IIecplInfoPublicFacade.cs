using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface containing methods regarding information on the block.
    /// </summary>
    [PublicUse]
    public interface IIecplInfoPublicFacade
    {
        /// <summary>
        /// Gets the absolute name for the block.
        /// </summary>
        /// <param name="iecplObject">The block to get the name for.</param>
        /// <returns>The absolute name.</returns>
        string GetAbsoluteName(IIECPLObject iecplObject);

        /// <summary>
        /// Gets the extended name for the block.
        /// </summary>
        /// <param name="iecplObject">The block to get the name for.</param>
        /// <returns>The extended name.</returns>
        string GetExtendedName(IIECPLObject iecplObject);

        /// <summary>
        /// Gets the business logic block for the given core object
        /// </summary>
        /// <param name="block">Block as ICoreObject</param>
        /// <returns>Business logic object of given block</returns>
        IBusinessLogicObject GetBusinessLogicBlock(ICoreObject block);

        /// <summary>
        /// Gets the IECPL block for the given core object
        /// </summary>
        /// <param name="block">Block as ICoreObject</param>
        /// <returns>IECPL block of given block</returns>
        IIECPLObject GetIECPLObject(ICoreObject block);
    }
}
