using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public static class BinaryExporter
    {
        /// <summary>
        /// Executes the ExportLStack command for a single codeblock
        /// </summary>
        /// <param name="codeBlock">The block for which export should be executed</param>
        public static void ExportLStackFile(IBlock codeBlock)
        {
            // The export runs through the PLC command processor under this command id; the block's
            // core object is the only target.
            ExecuteCommand(codeBlock, "IECPL.Plugin.ExportLStack");
        }

        /// <summary>
        /// Executes the ExportBinary command for a single block
        /// </summary>
        /// <param name="block">The block for which export should be executed.</param>
        public static void ExportBinary(IBlock block)
        {
            ExecuteCommand(block, "IECPL.Plugin.ExportBinary");
        }

        /// <summary>
        /// A null block is silently ignored rather than reported, so both exports are no-ops
        /// without a block.
        /// </summary>
        private static void ExecuteCommand(IBlock block, string strCommand)
        {
            if (block == null)
            {
                return;
            }
            ICommandProcessor cmdProcessor = ((ITargetInfoProvider)block).PLC.Services.Get<ICommandProcessor>();
            // The command runs on exactly one core object, taken from the business-logic wrapper
            // of the block.
            ICommand cmd = cmdProcessor.CreateCommand(strCommand, new ICoreObject[] { ((IBusinessLogicObject)block).CoreObject });
            cmdProcessor.Execute(cmd);
        }
    }
}
