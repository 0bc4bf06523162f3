using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
	/// <summary>
	/// EventArgs for the <see cref="InstructionForm.InstructionSelected"/> event.
	/// </summary>
	public class InstructionEventArgs : EventArgs
	{
	    /// <summary>
	    /// Wraps the selected instruction node for the InstructionSelected event.
	    /// </summary>
	    public InstructionEventArgs(IGuiNode element)
		{
			m_Element = element;
		}

		/// <summary>
		/// Gets the instruction.
		/// </summary>
		public IGuiNode Element
		{
			get
			{
				return m_Element;
			}
		}

	    private readonly IGuiNode m_Element;
	}

	/// <summary>
	/// EventArgs for the <see cref="InstructionTaskcard.CanDisplayCommand"/> event.
	/// </summary>
	public class CanDisplayCommandArgs : EventArgs
	{
		#region members

		/// <summary>
		/// Carries the command id and its UI update object so a handler can decide how the command
		/// is shown for the element.
		/// </summary>
		public string CommandId { get; }

		public Automation.CommonServices.ICommandUIUpdate Update { get; }

		public IGuiElementNode ElementNode { get; }

		#endregion

		/// <summary>
		/// Initializes a new instance of <see cref="CanDisplayCommandArgs"/>
		/// </summary>
		public CanDisplayCommandArgs(string commandId, Automation.CommonServices.ICommandUIUpdate update, IGuiElementNode elementNode)
		{
			this.CommandId = commandId;
			this.Update = update;
			this.ElementNode = elementNode;
		}
	}

	/// <summary>
	/// EventArgs for the <see cref="InstructionTaskcard.Copy"/> and <see cref="InstructionTaskcard.Paste"/> events.
	/// </summary>
	public class ClipboardEventArgs : EventArgs
	{
		/// <summary>
		/// Carries the formatter cache and the node for a copy or paste.
		/// </summary>
		public ClipboardEventArgs(Automation.CommonServices.ClipboardService.IFormatterCache formatterCache,IGuiElementNode node)
		{
			this.FormatterCache = formatterCache;
			this.Node = node;
		}

		public Automation.CommonServices.ClipboardService.IFormatterCache FormatterCache { get; }

		public IGuiElementNode Node { get; }
	}
}
