/*
 * Exposes CallStackControl as a view and passes the editor logic into it. BlockEditorLogic stores
 * the value and forwards it to the control if the control already exists. Otherwise
 * CreateViewControl applies the stored value when it builds the control, so assignment may come
 * before or after creation.
 */
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.FrameApplication.ViewManager;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Edge.OBParts.Internal.Taskcards.MinimizedCallStackToolbar.Logic;
using Siemens.Automation.FrameApplication.ToolbarManager;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Design;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
   public class CallStackView : AbstractViewDlc<CallStackControl>
   {
      private BlockEditorLogicBase m_EditorLogic;
   
      #region Interface
      public BlockEditorLogicBase BlockEditorLogic
      {
         get
         {
            return m_EditorLogic;
         }
         set
         {
            m_EditorLogic = value;
            if (Control != null)
               Control.EditorLogic = value;
         }
      }
      #endregion


      /// <summary>
      /// Builds the control white and filling the view, with the stored editor logic, so it
      /// subscribes to the call stack at once.
      /// </summary>
      protected override CallStackControl CreateViewControl()
      {
         return new CallStackControl()
                {
                   BackColor = Color.White,
                   Dock = DockStyle.Fill,
                   EditorLogic = m_EditorLogic
                };
      }
   }
}
