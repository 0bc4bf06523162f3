/*
 * Holds one command of a gate: a fragment type stored as an enum and exposed by name, plus command
 * and negated-command texts. The texts never read back as null because null is stored as empty.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;


 

using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Fragment;




 

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Gate
{
	internal class InternalGateCommand : IFLDInternalGateCommand
	{
		private FragmentType m_FragmentType = Siemens.Welrator.Lang.FLDiagram.DOL.Fragment.FragmentType.UNDEF;
		private string m_Command = string.Empty;
		private string m_NegatedCommand = string.Empty;

		public InternalGateCommand()
		{
		}

		#region IFLDInternalGateCommand comnponents

		/// <summary>
		/// Throws for a null or unrecognized fragment name, as Enum.Parse does.
		/// </summary>
		public string FragmentType { get { return m_FragmentType.ToString(); } set { m_FragmentType = (FragmentType)Enum.Parse(typeof(FragmentType), value); } }
		public string Command { get { return m_Command; } set { m_Command = value != null ? value : string.Empty; } }
		public string NegatedCommand { get { return m_NegatedCommand; } set { m_NegatedCommand = value != null ? value : string.Empty; } }

		#endregion
	}
}
