/*
 * Hosts a single start-wizard button inside a property view. The constructor only applies DPI
 * scaling and keeps the working context. The host must then call Initialize, which reads the
 * ConfigObject and ReadOnly parameters and builds the button. Building binds the button through a
 * ButtonFacade to a property adapter from a view model whose factory targets the parent of the
 * configured object, and hooks up a tooltip. Dispose releases the button, facade and tip provider
 * and unhooks the tooltip handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.FormattedText.Model;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.StartPvc.ViewModel;
using UserControl = Siemens.Automation.UI.Controls.UserControl;
using Button = Siemens.Automation.UI.Controls.Button;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.StartPvc.View
{
    /// <summary>
    /// To display the "Start wizard" in PVC
    /// </summary>
    public class PvcStartSecurityWizardView : UserControl, ICustomControlInitialize
    {
        /// <summary>
        /// Set by Initialize; the parent of its core object becomes the controller the wizard is
        /// started for, so it must be set before InitializeComponent runs.
        /// </summary>
        private IConfigBase m_ConfigObject;
        private readonly IWorkingContext m_ViewWorkingContext;
        private bool m_IsReadOnly;
        private Button m_StartSecurityWizard;
        /// <summary>
        /// The button sits at x = 185, y = 0 and is 165 wide, so it spans 185 to 350 before any
        /// auto scaling.
        /// </summary>
        private const int m_WizardXPostion = 185;
        private const int m_WizardButtonWidth = 165;
        private const string m_MasterSecretSecurityWizardAccName = "StartSecurityWizard_Input";
        private ButtonFacade m_StartSecurityWizardFacade;
        private ToolTipInfo m_ToolTipInfo;
        private ITipInfoProvider m_TipInfoProvider;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="workingContext">working context</param>
        internal PvcStartSecurityWizardView(IWorkingContext workingContext)
        {
            // Layout is suspended while scaling settings are applied, so the control lays out once
            // at ResumeLayout.
            SuspendLayout();
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            m_ViewWorkingContext = workingContext;
            ResumeLayout();
        }
        #region ICustomControlInitialize interface

        /// <summary>
        /// Initialize method
        /// </summary>
        /// <param name="propertyContainer"> Property container</param>
        /// <param name="parameters">List of parameters</param>
        public void Initialize(IPropertyContainer propertyContainer, NameObjectCollection parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }
            m_ConfigObject = parameters["ConfigObject"] as IConfigBase;
            // Convert.ToBoolean turns a missing (null) entry into false, so the view is editable
            // unless ReadOnly is given.
            m_IsReadOnly = Convert.ToBoolean(parameters["ReadOnly"]);

            // Controls are built only here, because building needs the configuration object and
            // read-only flag read above.
            InitializeComponent();
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Dispose method for the user control
        /// </summary>
        /// <param name="disposing">Disposing flag</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_StartSecurityWizard != null)
                {
                    m_StartSecurityWizard.Dispose();
                    m_StartSecurityWizard = null;
                }
                if (m_StartSecurityWizardFacade != null)
                {
                    m_StartSecurityWizardFacade.Dispose();
                    m_StartSecurityWizardFacade = null;
                }            
                if (m_ToolTipInfo != null)
                {
                    // Unhooked so the tooltip no longer calls back into this disposed view.
                    m_ToolTipInfo.ToolTipInfoRequest -= OnSecurityWizardToolTipRequest;
                }
                if(m_TipInfoProvider != null)
                {
                    m_TipInfoProvider.Dispose();
                    m_TipInfoProvider = null;
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Methods        
        /// <summary>
        /// This method creates the UI layout.
        /// </summary>
        private void InitializeComponent()
        {
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            DpiAwarenessHelper.ApplyAutoScaleMode(this, AutoScaleMode.Font);
            m_StartSecurityWizard = new Button();
            m_StartSecurityWizard.AccessibleName = m_MasterSecretSecurityWizardAccName;
            m_StartSecurityWizard.Text = new MultiLanguageString("WizardButtonText", typeof(SecurityWizardResources)).ToString();
            m_StartSecurityWizard.Width = m_WizardButtonWidth;
            m_StartSecurityWizard.Location = new Point(m_WizardXPostion, 0);

            IPvcStartPvcWizardViewModel pvcStartPvcWizardViewModel = new PvcStartPvcWizardViewModel(new PvcStartSecurityWizardPropertyAdapterFactory(NavigationUtilities.GetParent(m_ConfigObject.CoreObject), m_ViewWorkingContext, m_IsReadOnly));
            m_StartSecurityWizardFacade = new ButtonFacade(m_StartSecurityWizard);
            m_StartSecurityWizardFacade.Adapter = pvcStartPvcWizardViewModel.PvcStartSecurityWizardAdapter;

            m_ToolTipInfo = new ToolTipInfo();
            
            m_TipInfoProvider = TipInfoProviderFactory.Create();
            m_ToolTipInfo = new ToolTipInfo();
            m_ToolTipInfo.AutoConnect(m_StartSecurityWizard);             
            m_ToolTipInfo.ToolTipInfoRequest += OnSecurityWizardToolTipRequest;
            m_TipInfoProvider.Register(m_ToolTipInfo);

            DpiAwarenessHelper.AddControl(this, m_StartSecurityWizard);
        }

        #endregion

        /// <summary>
        /// Rebuilds the tooltip on each request. The button's localized text becomes the standard
        /// text, and a help tip is resolved from the help id after the fixed prefix. Both are
        /// copied onto the event args.
        /// </summary>
        private void OnSecurityWizardToolTipRequest(object sender, ToolTipInfoEventArgs e)
        {
            MultiLanguageString mString = new MultiLanguageString("WizardButtonText", typeof(SecurityWizardResources));
            var toolTipStandardText = mString.ToString();
            m_ToolTipInfo.ToolTipStandardText = toolTipStandardText;

            TipInfo tipInfoFixedPicture;
            m_TipInfoProvider.TryResolve("oh-hlp:CTHWC/" + SecurityWizardResources.PvcStartSecurityWizard_HelpId, null, out tipInfoFixedPicture);
            m_ToolTipInfo.CascadedTipInfo = tipInfoFixedPicture;

            e.ToolTipText = m_ToolTipInfo.ToolTipStandardText;
            e.FixedFormattedTipInfo = m_ToolTipInfo.CascadedTipInfo;
        }
    }
}
