/*
 * A browser variant with its own grid configuration file that is hosted as a DLC and driven
 * through IInstructionBrowser. Attach sets the working context and creates the logic. Configure
 * stores an optional layout, and DoOperation builds the grid, locks every column's visibility and
 * installs a filter. The filter wraps a caller-supplied callback and controller target and raises
 * UpdateRequest when either changes; every grid rebuild raises Updated.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    internal class InstructionBrowserControl : InstructionBrowser, IDlc, IInstructionBrowser
    {
        #region Constants (1)

        /// <summary>
        /// Path of this variant's grid configuration file, returned by the ConfigurationMeta
        /// override in place of the base class default.
        /// </summary>
        private static readonly string s_ConfigureMeta;

        #endregion


        #region Static Constructor (1)

        static InstructionBrowserControl()
        {
            s_ConfigureMeta = Path.Combine(PlatformEnvironment.MetaDirectory,
                @"DomainGrid\Welrator-Lang-BlockEditorFrame-InstructionBrowser-AddNewTO-Table.xml");
        }

        #endregion


        #region Nested Classes (1)

        /// <summary>
        /// Adapts a filter callback to IInstructionFilter; both property setters raise
        /// UpdateRequest only when the value actually changes, so assigning the same value again
        /// triggers no update.
        /// </summary>
        private class DelegateInstructionFilter : IInstructionFilter
        {
            #region Events (1)

            public event EventHandler UpdateRequest;

            #endregion


            #region Fields (2)

            private LCSDefines.FilterCallBack m_Callback;

            private ICoreObject m_ControllerTarget;

            #endregion


            #region Properties (3)

            public LCSDefines.FilterCallBack Callback
            {
                get { return m_Callback; }
                set
                {
                    if (m_Callback != value)
                    {
                        m_Callback = value;
                        OnUpdateRequest(EventArgs.Empty);
                    }
                }
            }

            /// <summary>
            /// With no callback every element passes.
            /// </summary>
            public LCSFilterResults Filter(IFilterElement element)
            {
                if (Callback != null)
                {
                    return Callback(element);
                }
                else
                {
                    return LCSFilterResults.RESULT_TRUE;
                }
            }

            public string Signature
            {
                get { return string.Empty; }
            }

            public ICoreObject ControllerTarget
            {
                get { return m_ControllerTarget; }
                set
                {
                    if (m_ControllerTarget != value)
                    {
                        m_ControllerTarget = value;
                        OnUpdateRequest(EventArgs.Empty);
                    }
                }
            }

            #endregion


            #region Methods (1)

            private void OnUpdateRequest(EventArgs args)
            {
                if (UpdateRequest != null)
                {
                    UpdateRequest(this, args);
                }
            }

            #endregion
        }

        #endregion


        #region Events (1)

        /// <summary>
        /// Event, called after control update
        /// </summary>
        public event EventHandler Updated;

        #endregion


        #region Fields (1)

        /// <summary>
        /// One instance for the control's lifetime; DoOperation installs it in the logic, and the
        /// Filter and ControllerTarget properties write to it.
        /// </summary>
        private readonly DelegateInstructionFilter m_InstructionFilter = new DelegateInstructionFilter();

        #endregion


        #region Methods (2)

        /// <summary>
        /// Event, called after control update
        /// </summary>
        private void OnUpdated(EventArgs args)
        {
            if (Updated != null)
            {
                Updated(this, args);
            }
        }

        #endregion


        #region Properties (3)

        /// <summary>
        /// Reads and writes the logic directly, so it needs Attach to have run first; otherwise
        /// Logic is null and this throws.
        /// </summary>
        public bool StoreVersionChangeAtOnce
        {
            get { return Logic.StoreVersionChangeAtOnce; }
            set { Logic.StoreVersionChangeAtOnce = value; }
        }

        /// <summary>
        /// Null unless the primary selection is an element line that has an element behind it.
        /// </summary>
        public IFilterElement SelectedInstruction
        {
            get
            {
                var browserLine = SelectedLine as BrowserLineElement;
                if (browserLine != null && browserLine.Element != null)
                {
                    return browserLine.Element.FilterElement;
                }
                return null;
            }
        }

        #endregion


        #region Protected Members

        #region Properties (1)

        protected override string ConfigurationMeta
        {
            get { return s_ConfigureMeta; }
        }

        #endregion


        #region Methods (1)

        /// <summary>
        /// Updated is raised only after the base class has rebuilt the lines and refreshed the
        /// grid.
        /// </summary>
        protected override void UpdateDomainGrid()
        {
            base.UpdateDomainGrid();
            OnUpdated(EventArgs.Empty);
        }

        #endregion


        #endregion
        #region IDlc Members (7)

        /// <summary>
        /// The working context is set before the logic is created, so InitControl later passes it
        /// to the grid.
        /// </summary>
        public bool Attach(IWorkingContext workingContext)
        {
            SetWorkingContext(workingContext);
            Logic = new InstructionLogic(workingContext);

            return true;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        public void Detach()
        {
        }

        public IDlc Clone(IWorkingContext workingContext)
        {
            return null;
        }

        public PreDetachResults CanUnload
        {
            get { return PreDetachResults.NoHandling; }
        }

        public string ClassName
        {
            get { return GetType().FullName; }
        }

        #endregion
        #region IInstructionBrowser Members (7)

        /// <summary>
        /// Needs Attach to have run, since Logic is used, and Configure before it if a saved layout
        /// should be applied, because InitControl reads LayoutString. Column visibility is locked
        /// after the grid exists, and then the filter is installed in the logic.
        /// </summary>
        public void DoOperation()
        {
            InitControl();

            foreach (Siemens.Automation.UI.Controls.Grid.Column curColumn in DomainGrid.GetService<Siemens.Automation.UI.Controls.Grid.IGrid>().Body.Columns)
            {
                curColumn.CanChangeVisiblity = false;
            }

            Logic.SetInstructionFilter(m_InstructionFilter);
        }

        public void UpdateBrowser()
        {
            Logic.Update();
        }

        public bool Configure()
        {
            return Configure(null);
        }

        /// <summary>
        /// The settings only take effect when DoOperation later calls InitControl; null or empty
        /// means the default layout from the meta file.
        /// </summary>
        public bool Configure(string settings)
        {
            LayoutString = settings;
            return true;
        }

        /// <summary>
        /// Valid only after DoOperation has created the grid.
        /// </summary>
        public string StoreLayout()
        {
            return DomainGrid.StoreLayout();
        }

        public void SetAccessibilityName(string name)
        {
            AccessibilityName = name;
        }

        public LCSDefines.FilterCallBack Filter
        {
            get { return m_InstructionFilter.Callback; }
            set { m_InstructionFilter.Callback = value; }
        }

        public ICoreObject ControllerTarget
        {
            get { return m_InstructionFilter.ControllerTarget; }
            set { m_InstructionFilter.ControllerTarget = value; }
        }

        #endregion
    }
}
