/*
 * Holds the four values of one compare edit script entry, a message cell description, an edit
 * reason and the source and target objects, each exposed through a plain get/set property over a
 * private field.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Compare
{
	public sealed class IECPLCompareEditScript : IEditScript
	{
		public IMessageCell Description
		{
			get {return m_MessageCell;}
			set {m_MessageCell = value;}
		}

		public EditReason Reason
		{
			get {return m_Reason;}
			set {m_Reason = value;}
		}

		public object SourceObject
		{
			get {return m_SourceObject;}
			set {m_SourceObject = value;}
		}

		public object TargetObject
		{
			get {return m_TargetObject;}
			set {m_TargetObject = value;}
		}
	
		private IMessageCell m_MessageCell;
		
		private EditReason m_Reason;
		private object m_SourceObject;
		private object m_TargetObject;
	}
}
