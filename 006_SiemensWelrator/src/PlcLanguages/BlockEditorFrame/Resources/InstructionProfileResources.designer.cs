using System.Resources;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources
{
    public class InstructionProfileResources
    {
		public InstructionProfileResources()
		{

		}
	}
}
