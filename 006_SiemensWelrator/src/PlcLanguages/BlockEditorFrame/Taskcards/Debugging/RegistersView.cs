using Siemens.Automation.FrameApplication.ViewManager;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
    /// <summary>
    /// Die Sicht "CPU Register" zur Anzeige der internen Werte, die von den einzelnen Zeilen
    /// im Editor abgeleitet werden.
    /// <seealso cref="Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging.CPURegistersControl"/>
    /// </summary>
    public class RegistersView : AbstractViewDlc<CPURegistersControl>
    {
        /// <summary>
        /// Informationen für die Anzeige ruhender Zeilen, falls am Editor noch keine Trace-Daten verfügbar sind.
        /// </summary>
        private IDebugValue[] m_DebugValues;
        /// <summary>
        /// Values for lines that are not running, shown while the editor has no trace data yet.
        /// </summary>
        public IDebugValue[] DebugValues
        {
            get {
                return m_DebugValues;
            }
            set {
                m_DebugValues = value; 
                // Before the control exists the values are only cached; CreateViewControl passes
                // them on later.
                if (Control != null) Control.DebugValues = value;
                // Called even without a control, which is harmless because UpdateGUI checks for
                // null.
                UpdateGUI();
            }
        }

        public void UpdateGUI()
        {
            if (Control != null) Control.UpdateGUI();
        }

        /// <summary>
        /// Erzeugt eine neue Sicht der AWL-/FBS-Register.
        /// </summary>
        protected override CPURegistersControl CreateViewControl()
        {
            CPURegistersControl view = new CPURegistersControl();
            // Carries values set before the control was created, so they are not lost.
            if (m_DebugValues != null) view.DebugValues = m_DebugValues;
            return view;
        }
    }
}
