using System;
using System.Drawing;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Diagnostics;
using Siemens.Automation.BrowserInterface;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Automation.FrameApplication.FindReplace;
using Siemens.Automation.ObjectFrame.PropertyDescriptor;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Safety.CategoryReduction;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CategoryReduction;
using Siemens.Welrator.Safety.Interface.Diagnostics;

namespace Siemens.Welrator.Safety.UI.Controls
{
    /// <summary>
    /// This class is the base class for all leaf controls.
    /// </summary>
    internal abstract class FailsafeLeafControlBase : FailsafeUserControlBase, IFailsafeLeaf, IFailsafeGeneralHelpRequest, IDisposable
    {
        private bool m_IsActive = true;
        private ILocalSelectionProvider m_DefaultLocalSelectionProvider;
        private readonly ControlCommandMediator m_ControlCommandMediator;

        /// <summary>
        /// The view container to which the leaf belongs to.
        /// </summary>
        protected ISafetyView SafetyView { get; }

        /// <summary>
        /// Gets the failsafe leaf.
        /// </summary>
        /// <returns>The failsafe leaf.</returns>
        public abstract FailsafeLeaf FailsafeLeaf { get; }

        /// <summary>
        /// The resource id of the title of the current leaf control.
        /// </summary>
        protected abstract string HeadingResourceId { get; }

        /// <summary>
        /// Create the activation state of the current control
        /// </summary>
        /// <returns>Activation State</returns>
        protected abstract LeafActivationState CreateActivationState();

        /// <summary>
        /// Called if the help page on container level should be shown.
        /// </summary>
        /// <returns>
        /// Returns the help topic reference if the help is desired; otherwise, null.
        /// </returns>
        public abstract HelpTopicReference HandleGeneralHelpRequest();

        /// <summary>
        /// Gets if control is initialized or not
        /// </summary>
        /// <returns>
        /// Returns true if control is initialized; otherwise, false.
        /// </returns>
        public abstract bool IsInitialized { get; set; }

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="safetyView">The safety container.</param>
        /// <param name="controlCommandMediator">Leaf's descent of <see cref="ControlCommandMediator"/>. It separates the commands
        /// of the controls from all others of the hierarchy.</param>
        /// <exception cref="ArgumentNullException">One of the parameters is null.</exception>
        protected FailsafeLeafControlBase(ISafetyView safetyView, 
                                          ControlCommandMediator controlCommandMediator)
        {
            if (safetyView == null)
            {
                throw new ArgumentNullException("safetyView");
            }

            if (controlCommandMediator == null)
            {
                throw new ArgumentNullException("controlCommandMediator");
            }

            SafetyView = safetyView;
            this.m_ControlCommandMediator = controlCommandMediator;
            // CreateActivationState is abstract and called from the constructor, so overrides run
            // before the derived constructor body and must not depend on derived fields.
            ActiveState = CreateActivationState();
        }

        /// <summary>
        /// Gets or sets the flag if this leaf is the active displayed leaf.
        /// </summary>
        /// <value>
        /// True if this leaf is the active leaf; otherwise, false.
        /// </value>
        public bool IsActiveControl
        {
            get
            {
                return m_IsActive;
            }
            set
            {
                m_IsActive = value;

                // The notification is raised on every assignment, also when the value does not
                // change.
                OnIsActiveControlChanged();
            }
        }

        /// <summary>
        /// Provides a mechanism any inheriting classes can override to be notified when their leaf control becomes the active control
        /// </summary>
        protected virtual void OnIsActiveControlChanged()
        {
        }

        /// <summary>
        /// Gets if the project is protected.
        /// </summary>
        protected bool IsProjectProtected
        {
            get
            {
                return SafetyView.SafetyUmacUI.IsProjectProtected;
            }
        }

        /// <summary>
        /// Gets the command target of the failsafe control.
        /// </summary>
        /// <returns>The responsible command target of the failsafe control.</returns>
        public virtual ICommandTarget ResponsibleCommandTarget
        {
            get
            {
                return m_ControlCommandMediator;
            }
        }

        /// <summary>
        /// Gets an object that is a local ISelectionProvider containing a FailsafeInfo.
        /// </summary>
        public virtual ILocalSelectionProvider LocalSelectionProvider
        {
            get
            {
                if (m_DefaultLocalSelectionProvider == null)
                {
                    // Created lazily on first access and then reused for the lifetime of the
                    // control.
                    m_DefaultLocalSelectionProvider = new LocalSelectionProvider {
                        BusinessLogicHelper.GetFailsafeInfoCore(SafetyView.ProgrammableDevice)
                    };
                }

                return m_DefaultLocalSelectionProvider;
            }
        }

        /// <summary>
        /// Gets the tree view node type of the leaf control.
        /// </summary>
        public virtual TreeViewNodeType TreeViewNodeType
        {
            get
            {
                return TreeViewNodeType.Editor;
            }
        }

        /// <summary>
        /// Gets the heading of the leaf.
        /// </summary>
        public MultiLanguageString Heading
        {
            get
            {
                // The resource lookup uses the assembly of FailsafeContainerControl, so
                // HeadingResourceId must exist in its resources.
                return new MultiLanguageString(HeadingResourceId, typeof(FailsafeContainerControl));
            }
        }

        /// <summary>
        /// Gets the supporting find and replace state of the leaf control.
        /// </summary>
        public virtual bool SupportFindReplaceContainer
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Procedure for "Find and Replace"
        /// </summary>
        /// <param name="findReplaceContainer">FindReplace data container</param>
        public virtual void OnFindReplaceClicked(FindReplaceDataContainerDefault findReplaceContainer)
        {
        }

        /// <summary>
        /// This method is called if e.g. the project protection has been activated. It is also called if the
        /// project protection would be deactivated but the project is still in the safety mode.
        /// </summary>
        /// <param name="state">The new editor state of the project.</param>
        /// <param name="isReadOnly">Indicates if the safety editor is read only</param>
        public void OnEditorStateChanged(EditorState state, bool isReadOnly)
        {
            // Enabled is updated even before initialization, while the derived update below only
            // runs once the control is initialized.
            Enabled = ActiveState.IsEnabled(state, SafetyView.SafetyUmacUI.IsUmacReadOnlyActive, SafetyView.IsFastCommissioningActive, SafetyView.EditorMode, isReadOnly);

            if (IsInitialized)
            {
                UpdateEditorState(state);
            }
        }

        /// <summary>
        /// This method is called if the user changes the project protection setting.
        /// </summary>
        /// <param name="projectProtectionState">the new project protection state to work with.</param>
        public void ProjectProtectionChanged(bool projectProtectionState)
        {
            if (IsInitialized)
            {
                OnProjectProtectionChanged(projectProtectionState);
            }
        }

        /// <summary>
        /// This method is called if the state of the project changes betweem safety mode /editor mode.
        /// </summary>
        /// <param name="state">the new editor state to work with.</param>
        protected virtual void UpdateEditorState(EditorState state)
        {
        }

        /// <summary>
        /// This method is called if the user changes the project protection setting.
        /// </summary>
        /// <param name="projectProtectionState">the new project protection state to work with.</param>
        protected virtual void OnProjectProtectionChanged(bool projectProtectionState)
        {

        }

        /// <summary>
        /// Gets the minimum size to autoscroll in pixels.
        /// </summary>
        /// <value>
        /// The auto scroll minimum size in pixels.
        /// </value>
        public virtual Size AutoScrollMinimumSize
        {
            get
            {
                return new Size(0, 0);
            }
        }

        /// <summary>
        /// Gets the current editor mode (normal / reference data).
        /// </summary>
        public FailsafeEditorMode FailsafeEditorMode
        {
            get
            {
                return BusinessLogicHelper.GetFailsafeEditorMode(SafetyView.Cpu);
            }
        }

        /// <summary>
        /// The current activation state
        /// </summary>
        /// <value>
        /// The current activation state.
        /// </value>
        public LeafActivationState ActiveState { get; }

        /// <summary>
        /// Shows the 'Search finished, no items found' message box.
        /// </summary>
        protected void ShowSearchingFinishedNoItemsFound()
        {
            ((IFindReplaceMessageBoxHelper)SafetyView.WorkingContext.DlcManager.Load(Dlcs.FindReplaceService, true)).ShowSearchingFinishedNoItemsFound(default(Actions));
        }
  
        /// <summary>
        /// Evaluates if the current safety editor mode is the normal editor or the reference project editing mode
        /// </summary>
        /// <returns>True, if "Normal editor" or "Reference project" is valid, false if "Reference data" is valid</returns>
        protected bool EditorModeIsNormalOrReferenceProject()
        {
            // Returns false for the reference data mode, for which the editor is not treated as
            // normal editing.
            return FailsafeEditorMode == FailsafeEditorMode.Normal || FailsafeEditorMode == FailsafeEditorMode.ReferenceProjectEditing;
        }
    }
}
