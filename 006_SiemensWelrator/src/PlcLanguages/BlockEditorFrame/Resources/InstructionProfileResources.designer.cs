using System.Resources;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources
{
    public class InstructionProfileResources
    {
		public InstructionProfileResources()
		{

		}

		private static ResourceManager s_ResourceManager;

		/// <summary>The texts and images of the instruction profiles, by name.</summary>
		public static ResourceManager ResourceManager =>
			s_ResourceManager ?? (s_ResourceManager = new ResourceManager(typeof(InstructionProfileResources).FullName, typeof(InstructionProfileResources).Assembly));

		public static string CurrentInstructionProfile_InstructionTaskcard_TooltipText =>
			ResourceManager.GetString(nameof(CurrentInstructionProfile_InstructionTaskcard_TooltipText));

		public static System.Drawing.Bitmap InstructionProfileObjectIcon =>
			(System.Drawing.Bitmap)ResourceManager.GetObject(nameof(InstructionProfileObjectIcon));
	}
}
