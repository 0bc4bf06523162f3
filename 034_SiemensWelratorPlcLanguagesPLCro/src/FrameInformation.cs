/*
 * Holds the state of one opened cross-reference view frame and hands out the helpers that work on
 * it. The working context is fixed by the constructor, while the control, frames, command ID,
 * target program, start command and warning icon are plain settable properties. PIEBasics,
 * PIEUIBasics, the icon manager and the ident query service are each created on first read and
 * cached, while the address service provider is loaded anew on every read. TargetProgram must be
 * assigned before IsReadOnlyMode or IdentQueryService is first read.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
using Siemens.Welrator.Lang.Infrastructure.Impl;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.PlcLanguages.PLCrossRef.ProgramStructureView;
using Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
	public class FrameInformation : IFrameInformation
	{
        private PIEBasics m_PieBasics;
        public PIEBasics PieBasics
        {
            get
            {
                if (null == m_PieBasics)
                {
                    m_PieBasics = new PIEBasics();
                }
                return m_PieBasics;
            }
        }

        private PIEUIBasics m_PieUiBasics;

        public PIEUIBasics PieuiBasics
        {
            get
            {
                if (null == m_PieUiBasics)
                {
                    // Built with the working context passed to the constructor, although
                    // PIEUIBasics.ExecuteCommand can later replace the context stored inside this
                    // cached instance.
                    m_PieUiBasics = new PIEUIBasics(m_WorkingContext);
                }
                return m_PieUiBasics;
            }
        }

        private IFrame m_ViewFrame;

        private string m_CommandId;

        private ICoreObject m_TargetProgram;

        private IEditorFrame m_EditorFrame;

		private ICommand	m_StartCommand;

        private GraphicsContainer m_WarningIcon;

        private UserControl m_Control;
        private IIconManager m_IconManager;
        private IWorkingContext m_WorkingContext;
        private IdentInfo.IIdentQueryService m_IdentQueryService;

        public UserControl Control
        {
            get { return m_Control; }
            set { m_Control = value; }
        }

        public IWorkingContext WorkingContext
        {
            get
            {
                 return m_WorkingContext;
            }
        }

        internal IIconManager IconManager
        {
            get
            {
                if (null == m_IconManager)
                {
                    // Loaded by its DLC ID with ThrowOnError.Yes, so no null check follows; the
                    // result is cached for the life of this object.
                    m_IconManager =
                        WorkingContext.DlcManager.LoadByDlcId(new DlcId<IIconManager>("Siemens.Welrator.PlcLanguages.PLCrossRef.IconManager"), ThrowOnError.Yes);
                }
                return m_IconManager;
            }
        }

        public GraphicsContainer WarningIcon
        {
            get { return m_WarningIcon; }
            set { m_WarningIcon = value; }
        }

        public ICommand StartCommand
        {
            get { return m_StartCommand; }
            set { m_StartCommand = value; }
        }

        #region IPPCrossReferenceFrameInformation Members
        
        /// <summary>
        /// The location object, which defines the root of the structure list.
        /// </summary>
        public IEditorFrame EditorFrame
        {
            get { return m_EditorFrame; }
            set { m_EditorFrame = value; }
        }

        /// <summary>
        /// The target program which is display by the view
        /// </summary>
        public ICoreObject TargetProgram
        {
            get { return m_TargetProgram; }
            set { m_TargetProgram = value; }
        }

        public bool IsReadOnlyMode
        {
            get
            {
                // Reads straight from the target program, so this throws NullReferenceException
                // while TargetProgram is unset.
                return m_TargetProgram.IsReadOnly;
            }
        }

        /// <summary>
        /// The frame used for opening the view
        /// </summary>
        public IFrame ViewFrame
        {
            get { return m_ViewFrame; }
            set { m_ViewFrame = value; }
        }

        /// <summary>
        /// The command used for the frame creation
        /// </summary>
        public string CommandId
        {
            get { return m_CommandId; }
            set { m_CommandId = value; }
        }
        #endregion end of IPPCrossReferenceFrameInformation Members

        internal IIdentQueryService IdentQueryService
        {
            get
            {
                if (null == m_IdentQueryService)
                {
                    // The provider is built from whatever TargetProgram holds at first read;
                    // assigning a different program afterwards does not rebuild it.
                    m_IdentQueryService = new IdentQueryServiceProvider(m_TargetProgram);
                }
                return m_IdentQueryService;
            }

        } // eo IdentQueryService

        internal IAddressServiceProvider AddressServiceProvider
        {
            get
            {
                // Not cached: the DLC is looked up by name on every read, and the as-cast yields
                // null if the loaded object does not implement IAddressServiceProvider.
                return m_WorkingContext.DlcManager.Load(@"Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses.AddressServiceProvider") as IAddressServiceProvider;
            }
        }

        public FrameInformation(IWorkingContext workingContext)
        {
            // Only the working context is set here; everything else starts null until assigned or
            // lazily created.
            m_WorkingContext = workingContext;
        }
	} // end of class
} // end of namespace
