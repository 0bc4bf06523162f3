/*
 * Lets instruction task-card code act on the block editor through the single control base given at
 * construction. It reads PLC target info from the edited code block and inserts an instruction by
 * sending a node's insert command. It asks the command processor whether that insertion is
 * currently enabled, and fills a clipboard formatter cache with a node's instruction data and the
 * node itself.
 */
using System;

using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Welrator.Lang.Infrastructure.UI.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using CommandUIUpdate = Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands.CommandUIUpdate;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
  internal class InstructionViewSupport : IInstructionViewSupport
  {
    private readonly IBlockEditorControlBase m_ControlBase;

    public VELVOTROInfo PlcInfo
    {
      get
      {
        // The cast assumes the edited code block implements ITargetInfoProvider; if it does not,
        // this getter throws InvalidCastException.
        return ((ITargetInfoProvider)m_ControlBase.BlockEditorLogicBase.CodeBlock).PLC;
      }
    }

    public InstructionViewSupport(IBlockEditorControlBase controlBase)
    {
      if (controlBase == null)
      {
        throw new ArgumentNullException("controlBase");
      }

      m_ControlBase = controlBase;
    }

    public void InsertInstruction(IGuiElementNode node)
    {
      // A null node or one without a command id is ignored silently, with no exception.
      if ((node != null) &&
          !String.IsNullOrEmpty(node.CommandId))
      {
        node.SendInsertItemCommand(m_ControlBase);
      }
    }

    public bool CanInsertInstruction(IGuiElementNode node)
    {
      // Only nodes whose DisplayState is None and that carry a command id are checked; all others
      // report false without building a command.
      if ((node != null) &&
          (node.DisplayState == LCSFilterResults.None) &&
          !String.IsNullOrEmpty(node.CommandId))
      {
        // The command is built only so UpdateUI can fill the CommandUIUpdate with its state; it is
        // not executed here.
        ICommand                command    = node.CreateInsertCommand(m_ControlBase);
        CommandUIUpdate         uiCommand  = new CommandUIUpdate();

        ICommandProcessorTopMultiCommandEvents processor = m_ControlBase.CommandProcessor;
        processor.UpdateUI(uiCommand, command);

        return uiCommand.Enabled;
      }

      return false;
    }

    public void ProvideClipboardData(IFormatterCache    formatterCache,
                                     IGuiElementNode    node)
    {
      if (formatterCache == null)
      {
        throw new ArgumentNullException("formatterCache");
      }

      if (node == null)
      {
        throw new System.ArgumentNullException("node");
      }

      IInstructionData writableData = (IInstructionData)formatterCache.GetWritableFormatter(typeof(IInstructionData));
      // When the cache offers no writable IInstructionData formatter, nothing is written to the
      // shared data object.
      if (writableData == null)
      {
        return;
      }

      node.PrepareInstructionData(writableData);

      // Both the prepared instruction data and the node are stored, each keyed by its interface
      // type.
      formatterCache.SharedDataObject.SetData(typeof(IInstructionData), writableData);
      formatterCache.SharedDataObject.SetData(typeof(IGuiElementNode), node);
    }
  }
}
