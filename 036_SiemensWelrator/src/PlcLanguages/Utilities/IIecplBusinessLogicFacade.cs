using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// The business logic of a block's core object, as the PLC languages' facade (IecplUtilitiesFacade) serves it.
    /// </summary>
    public interface IIecplBusinessLogicFacade
    {
        IBusinessLogicObject GetBusinessLogicBlock(ICoreObject block);

        IBlockBase GetBlockBL(ICoreObject block);
    }
}
