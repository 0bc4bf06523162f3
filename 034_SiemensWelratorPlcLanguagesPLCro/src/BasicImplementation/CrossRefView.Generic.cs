/*
 * Adds a lazily created, strongly typed control to the base view: the control is built on the
 * first read of CrossRefControl once WorkingContext and FrameInformation exist, is linked back to
 * the view and is registered as the frame's control, and Close disposes it before the base
 * cleanup.
 */
using System.Windows.Forms;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.PlcLanguages.PLCrossRef.AssignmentView;
using static Siemens.Welrator.PlcLanguages.PLCrossRef.CallStructureView;
using static Siemens.Welrator.PlcLanguages.PLCrossRef.DependencyStructureView;
using Siemens.Welrator.PlcLanguages.PLCrossRef.ResourcesView;
using ICommandTarget = Siemens.Automation.CommonServices.ICommandTarget;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef.BasicImplementation {
    internal abstract class CrossRefView<TControl> : CrossRefView
        where TControl : Siemens.Automation.UI.Controls.UserControl, ICommandTarget, ICrossRefGridControl, new() {
        private TControl m_Control;

        protected CrossRefView(string viewOptionsSettingsPath) : base(viewOptionsSettingsPath) {
        }

        protected TControl CrossRefControl {
            get {
                // Before SetPayload this returns null, so Control and anything that reads it see
                // null too.
                if (m_Control == null && WorkingContext != null && FrameInformation != null) {
                    m_Control = new TControl {
                        View = this
                    };
                    FrameInformation.Control = m_Control;
                }
                return m_Control;
            }
        }

        protected bool IsControlInstantiated => m_Control != null;

        public override Control Control => CrossRefControl;

        protected override void Close() {
            if (m_Control != null) {
                m_Control.Dispose();
                // Cleared so IsControlInstantiated reports false and a later read would build a
                // new control.
                m_Control = null;
            }
            base.Dispose();
        }
    }
}
