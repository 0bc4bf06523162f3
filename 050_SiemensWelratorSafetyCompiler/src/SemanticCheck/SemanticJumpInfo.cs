/*
 * Records one jump or jump label found in a network: its gate type, the display number of its
 * network, the target label, and the display number of the network holding that label, which can
 * be set later.
 */
using Siemens.Welrator.Lang.Platform;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
namespace Siemens.Welrator.Safety.Compiler.SemanticCheck
{
	internal class SemanticJumpInfo
	{
		/// <summary>
		/// Equals int.MaxValue and is the target network number used when the constructor is not
		/// given one.
		/// </summary>
		public const int LabelPastEndOfBlock = 2147483647;

		private GateType JumpType { get; } 
		/// <summary>
		/// Jump, JumpN and LabelPeabLabel count as jumps, only LabelPeabDestination counts as a
		/// label, and any other gate type is neither.
		/// </summary>
		public bool IsJumpInstructrion { get { return GateType.Jump == JumpType || GateType.JumpN == JumpType || GateType.LabelPeabLabel == JumpType; } }
		public bool IsLabel { get { return GateType.LabelPeabDestination == JumpType; } }
		public int NetworkDisplayNumberOfJumpNode { get; }
		public string TargetLabel { get;  } 
		public int NetworkDisplayNumberOfTargetLabel { get; set; }

		public SemanticJumpInfo(GateType jumpType, int networkDisplayNumberOfJumpNode, string targetLabel, int networkDisplayNumberOfTargetLabel = LabelPastEndOfBlock)
		{
			JumpType = jumpType;
			NetworkDisplayNumberOfJumpNode = networkDisplayNumberOfJumpNode;
			TargetLabel = targetLabel;
			NetworkDisplayNumberOfTargetLabel = networkDisplayNumberOfTargetLabel;
		}
	}
}
