using System.Resources;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources
{
    /// <summary>The texts of the instruction browser (the instructions task card), by name.</summary>
    public class InstructionBrowserResources
    {
        private static ResourceManager s_ResourceManager;

        public static ResourceManager ResourceManager =>
            s_ResourceManager ?? (s_ResourceManager = new ResourceManager(typeof(InstructionBrowserResources).FullName, typeof(InstructionBrowserResources).Assembly));

        public static string TooltipUpgradeProject => ResourceManager.GetString(nameof(TooltipUpgradeProject));
    }
}
