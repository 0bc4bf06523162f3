namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
   using Siemens.Automation.Basics;
   using Siemens.Automation.CommonServices;
   using Siemens.Automation.ObjectFrame;

   /// <summary>
   /// Creates the <see cref="PlcProgramUpgrade"/> command target of a controller target. Its relay
   /// command "IECPL.BlockLogic.UpdatePlcProgram" goes to the block logic's command target, the one
   /// other IECPL.BlockLogic commands are sent to (DLC "BlockLogic.BLBlockCommand").
   /// </summary>
   internal static class PlcProgramUpgradeFactory
   {
      private const string c_BlockLogicCommandTargetDlcId = "BlockLogic.BLBlockCommand";

      internal static ICommandTarget CreateInstance(ICoreObject controllerTarget, IDlcManager dlcManager)
         => new PlcProgramUpgrade(controllerTarget, (ICommandTarget)dlcManager.Load(c_BlockLogicCommandTargetDlcId));
   }
}
