/*
 * Pairs an instruction parameter name with an internal gate parameter name. Both start empty and
 * accept null unchanged, and the writer requires both to be non-blank together.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;


 





 

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Gate
{
	internal class InternalMappedParameter : IFLDInternalMappedParameter
	{
		private string m_FLDInternalName = string.Empty;
		private string m_FLDInstructionName = string.Empty;

		public InternalMappedParameter()
		{
		}
		#region IFLDInternalInstructionParameter components

		public string FLDInternalGateName { get { return m_FLDInternalName; } set { m_FLDInternalName = value; } }
		public string FLDInstructionName { get { return m_FLDInstructionName; } set { m_FLDInstructionName = value; } }

		#endregion
	}
}
