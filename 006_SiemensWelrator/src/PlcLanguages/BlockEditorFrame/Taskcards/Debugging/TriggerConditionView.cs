/*
 * Hosts a TriggerConditionControl2 as a view and hands it the block editor logic. The editor can
 * be set before or after the control exists: the setter updates a live control, and
 * CreateViewControl copies the stored value onto a new one.
 */
using Siemens.Automation.FrameApplication.ViewManager;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
    public class TriggerConditionView : AbstractViewDlc<TriggerConditionControl2>
    {
        private BlockEditorLogicBase m_EditorLogic;

        public BlockEditorLogicBase BlockEditorLogic
        {
            get { return m_EditorLogic; }
            set 
            { 
                m_EditorLogic = value;

                // Before the control is created there is nothing to update; CreateViewControl
                // picks up the stored editor later.
                if (Control != null)
                {
                    Control.Editor = m_EditorLogic;
                }
            }
        }

        protected override TriggerConditionControl2 CreateViewControl()
        {
            var control = new TriggerConditionControl2();
            control.Editor = m_EditorLogic;
            return control;
        }
    }
}
