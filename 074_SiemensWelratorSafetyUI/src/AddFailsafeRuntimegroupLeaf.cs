/*
 * Builds the safety-view leaf that hosts up to two runtime group leaves and offers a button to
 * create another one. The constructor builds either the full header, group box, description and
 * button layout or only an empty-leaf control, depending on the editor mode. Callers register
 * child leaves through AddRuntimegroupLeaf and RemoveRuntimegroupLeaf, which keep the list sorted
 * and, while this leaf is active, trigger UpdateLeaf to stack the children below the group box,
 * resize the leaf and refresh the add button. Clicking the button opens a dialog, executes the
 * dialog's command through the view's command processor and can then select the newly created
 * runtime group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.UI.Controls;
using Siemens.Welrator.Safety.UI.Resources;

namespace Siemens.Welrator.Safety.UI
{
	/// <summary>
	/// Leaf that allows adding new runtimegroups and hosts the runtimegroup leafs.
	/// </summary>
	internal class AddFailsafeRuntimegroupLeaf : FailsafeLeafControlBase, IAddFailsafeRuntimegroupLeaf
	{
		#region Private member

		/// <summary>
		/// Control to show the header
		/// </summary>
		private FailsafeHeaderLabel m_HeaderLabel;

        /// <summary>
        /// Control to encapsulate ui controls
        /// </summary>
        private Automation.UI.Controls.GroupBox m_GroupBox;

        /// <summary>
        /// Control to show the description
        /// </summary>
        private MultiLineLinkLabel m_DescriptionLabel;

		/// <summary>
		/// Control that is responsible for creating a new Runtimegroup
		/// </summary>
		private Automation.UI.Controls.Button m_AddButton;

		/// <summary>
		/// The tooltip for the addRtg button
		/// </summary>
		private ToolTipInfo m_ActualTooltipAddRtg;

	    /// <summary>
		/// List of added rungimegroupleafs
		/// </summary>
        private List<IFailsafeRuntimegroupLeaf> m_RuntimegroupLeafs = new List<IFailsafeRuntimegroupLeaf>();

		#endregion

		#region C'tor

		/// <summary>
		/// Initializes a new instance of the <see cref="AddFailsafeRuntimegroupLeaf"/> class.
		/// </summary>
		/// <param name="safetyView">Safety view.</param>
		/// <param name="controlCommandMediator">Control command mediator.</param>
		public AddFailsafeRuntimegroupLeaf(ISafetyView safetyView, ControlCommandMediator controlCommandMediator) : base(safetyView, controlCommandMediator)
		{           
            // Only normal or reference-project mode creates the header, group box, description and
            // button; in any other mode those fields stay null, and UpdateLeaf repeats this mode
            // test before it touches them.
            if (EditorModeIsNormalOrReferenceProject())
            {
                InitializeAsNormalLeaf();
            }
            else
            {
                InitializeAsEmptyLeaf();
            }

		    // Set after either branch, so the leaf counts as initialized whether it shows the full
		    // layout or the empty leaf.
		    IsInitialized = true;
		}

        /// <summary>
        /// InitializeComponent must run first because the layout and help-link steps size and fill
        /// the controls it creates.
        /// </summary>
        private void InitializeAsNormalLeaf()
        {
            InitializeComponent();
            InitializeComponentDynamicLayout();
            InitializeDynamicHelpLink();
        }

        private void InitializeAsEmptyLeaf()
        {
            // The empty-leaf path adds only this control, and the size, color, margin, padding and
            // name below match the full layout.
            Automation.UI.Controls.UserControl fakeControl = new FailsafeEmptyLeaf();

            SuspendLayout();
            Controls.Add(fakeControl);

            Size = new Size(740, 137);
            BackColor = Constant.ThemeColor.Leaf;
            Margin = new Padding(0);
            Name = "RuntimeGroupLeaf";
            Padding = new Padding(12);
            ResumeLayout(false);
        }

        private void InitializeComponent() 
		{
            this.m_GroupBox = new Automation.UI.Controls.GroupBox();
            this.m_DescriptionLabel = new MultiLineLinkLabel();
            this.m_AddButton = new Automation.UI.Controls.Button();
            this.m_HeaderLabel = new FailsafeHeaderLabel();

            this.m_GroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_HeaderLabelAddRuntimeGroup
            // 
            this.m_HeaderLabel.Location = new Point(12, 7);
            this.m_HeaderLabel.Size = new Size( 0, 0 );
            this.m_HeaderLabel.Font = this.Theme.Font.PVCHeadlineLV1;
            this.m_HeaderLabel.MultiLanguageText = new MultiLanguageString("HeadingHeaderLabelAddRuntimeGroup", typeof(AddFailsafeRuntimegroupLeaf));
            this.m_HeaderLabel.Name = "m_headerLabelAddRuntimeGroup";
            this.m_HeaderLabel.TabIndex = 1;
            // 
            // m_GroupBoxAddRuntimeGroup
            // 
            this.m_GroupBox.Location = new Point(12, 30);
            this.m_GroupBox.Size = new Size( 0, 0 );
            this.m_GroupBox.BackColor = Constant.ThemeColor.Maingroup;
            this.m_GroupBox.Controls.Add(this.m_DescriptionLabel);
            this.m_GroupBox.Controls.Add(this.m_AddButton);
            this.m_GroupBox.Margin = new Padding( 4 );
            this.m_GroupBox.Name = "m_groupBoxAddRuntimeGroup";
            this.m_GroupBox.TabIndex = 0;
            this.m_GroupBox.TabStop = false;
            // 
            // m_DescriptionLabel
            // 
            this.m_DescriptionLabel.Location = new Point(13, 5);
            this.m_DescriptionLabel.Size = new Size( 0, 0 );
            this.m_DescriptionLabel.Name = "m_labelInformation";
            this.m_DescriptionLabel.TabIndex = 1;     
            // 
            // m_buttonAddRuntimeGroup
            // 
            this.m_AddButton.Location = new Point(13, 54);
            this.m_AddButton.Size = new Size(194, 21);
            this.m_AddButton.MultiLanguageText = new MultiLanguageString("HeadingButtonAddRuntimeGroup", typeof(AddFailsafeRuntimegroupLeaf));
            this.m_AddButton.Name = "m_buttonAddRuntimeGroup";
            this.m_AddButton.ShowIcon = ShowIcon.Left;
            this.m_AddButton.TabIndex = 0;
            this.m_AddButton.TextAlign = ContentAlignment.MiddleRight;
            this.m_AddButton.UseVisualStyleBackColor = true;
            this.m_AddButton.IconDisabled = Automation.UI.Dpi.DpiAwarenessHelper.GetIconFromImageResource(new Icon(Resources.Global.ICO_ADDRUNTIMEGROUPDISABLE, 16, 16)).ToBitmap();
            this.m_AddButton.IconDown = Automation.UI.Dpi.DpiAwarenessHelper.GetIconFromImageResource(new Icon(Resources.Global.ICO_ADDRUNTIMEGROUPENABLE, 16, 16)).ToBitmap();
            this.m_AddButton.IconNormal = Automation.UI.Dpi.DpiAwarenessHelper.GetIconFromImageResource(new Icon(Resources.Global.ICO_ADDRUNTIMEGROUPENABLE, 16, 16)).ToBitmap();
            this.m_AddButton.IconOver = Automation.UI.Dpi.DpiAwarenessHelper.GetIconFromImageResource(new Icon(Resources.Global.ICO_ADDRUNTIMEGROUPENABLE, 16, 16)).ToBitmap();
            this.m_AddButton.Click += new EventHandler(this.AddRuntimeGroupClicked);

            m_ActualTooltipAddRtg = new ToolTipInfo();
            m_ActualTooltipAddRtg.ToolTipWidth = 0;
            m_ActualTooltipAddRtg.SetToolTip(m_AddButton);
            // 
            // m_RuntimeGroupLeaf
            // 
            this.Size = new Size( 740, 137 );
            this.BackColor = Constant.ThemeColor.Leaf;
            this.Controls.Add(this.m_HeaderLabel);
            this.Controls.Add(this.m_GroupBox);
            this.Margin = new Padding(0);
            this.Name = "RuntimeGroupLeaf";
            this.Padding = new Padding(12);

            // Dpi awareness
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);

            this.m_GroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Visual design

        /// <summary>
        /// Initializes the sizes of the visual controls during runtime depending of the CPU
        /// </summary>
        private void InitializeComponentDynamicLayout()
        {
            // The width and height values depend only on whether the F-CPU is a Plus type; every
            // value goes through DpiAwarenessHelper.GetScaledValue so the layout follows the
            // display scaling.
            int headerContentLabelMaxWidth = 0;
            int descriptionLabelMaxWidth = 0;
            if (FCpu.TypeInformation.IsPlus) 
            {
                // Plus CPUs use narrower controls, 650 and 626 base units instead of 716 and 690,
                // and a shorter group box, 83 instead of 95; the header height of 18 and
                // description height of 42 are the same in both branches.
                headerContentLabelMaxWidth =DpiAwarenessHelper.GetScaledValue(650);
                descriptionLabelMaxWidth = DpiAwarenessHelper.GetScaledValue(626);

                m_HeaderLabel.Size = new Size(headerContentLabelMaxWidth,
                    DpiAwarenessHelper.GetScaledValue(18));
            
                // The group box gets the same width as the header label, so their edges line up.
                m_GroupBox.Size = new Size(headerContentLabelMaxWidth, 
                    DpiAwarenessHelper.GetScaledValue(83));

                m_DescriptionLabel.Size = new Size(descriptionLabelMaxWidth, 
                    DpiAwarenessHelper.GetScaledValue(42));
            }
            else
            {
                headerContentLabelMaxWidth = DpiAwarenessHelper.GetScaledValue(716);
                descriptionLabelMaxWidth = DpiAwarenessHelper.GetScaledValue(690);

                m_HeaderLabel.Size = new Size(headerContentLabelMaxWidth,
                    DpiAwarenessHelper.GetScaledValue(18));

                m_GroupBox.Size = new Size(headerContentLabelMaxWidth,
                    DpiAwarenessHelper.GetScaledValue(95));

                m_DescriptionLabel.Size = new Size(descriptionLabelMaxWidth,
                    DpiAwarenessHelper.GetScaledValue(42));
            }  
        }

        /// <summary>
        /// Initializes the context sensitive help link depending on the current CPU type
        /// </summary>
        private void InitializeDynamicHelpLink()
        {
            // The same IsPlus test as in the layout picks the description text and help link, so
            // the text always matches the control sizes chosen for that CPU type.
            if (FCpu.TypeInformation.IsPlus) // === "F-CPU Plus"
            {
                m_DescriptionLabel.SetMultiLanguageText(new MultiLanguageString("MsgPlusDescription", typeof(AddFailsafeRuntimegroupLeaf)));
                // The help link id is the resolved string of the resource entry, not the resource
                // key itself.
                m_DescriptionLabel.SetHelpLinkId(new MultiLanguageString("MsgPlusOnlineHelpMore", typeof(AddFailsafeRuntimegroupLeaf)).ToString());
            }
            else // === "F-CPU" OR "F-CPU Advanced"
            {
                m_DescriptionLabel.SetMultiLanguageText(new MultiLanguageString("MsgDescription", typeof(AddFailsafeRuntimegroupLeaf)));
                m_DescriptionLabel.SetHelpLinkId(new MultiLanguageString("MsgOnlineHelpMore", typeof(AddFailsafeRuntimegroupLeaf)).ToString());
            }
        }
        #endregion

        #region IFailsafeLeaf, IFailsafeGeneralHelpRequest Members

        /// <summary>
        /// Indicates that this leaf was initialized
        /// </summary>
        public override bool IsInitialized { get; set; }

        protected override LeafActivationState CreateActivationState()
        {
            return new LeafActivationState( false, false, false, false );
        }

        /// <summary>
        /// The finally block makes sure the base class is disposed even if disposing the child
        /// controls throws.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            try
            {
                if ( disposing )
                {
                    DisposeControls();
                }
            }
            finally
            {
                base.Dispose( disposing );
            }
        }

        /// <summary>
        /// Works for both construction paths, because the null checks skip controls that the
        /// empty-leaf path never created.
        /// </summary>
        private void DisposeControls()
        {
            if (m_RuntimegroupLeafs != null)
            {
                // Each child leaf is disposed here, so this leaf owns the leaves handed to
                // AddRuntimegroupLeaf.
                for (int i = 0; i < m_RuntimegroupLeafs.Count; i++)
                {
                    if (m_RuntimegroupLeafs[i] != null)
                    {
                        m_RuntimegroupLeafs[i].Dispose();
                        m_RuntimegroupLeafs[i] = null;
                    }
                }
                m_RuntimegroupLeafs.Clear();
                // After this the list is null, so Runtimegroups returns a new empty list and both
                // CanAdd and CanRemove return false.
                m_RuntimegroupLeafs = null;
            }
            if (m_AddButton != null)
            {
                // Removing a new delegate works because delegates compare equal when they have the
                // same target and method.
                m_AddButton.Click -= new EventHandler(AddRuntimeGroupClicked);
                m_AddButton.Dispose();
            }            
            m_HeaderLabel?.Dispose();
            m_DescriptionLabel?.Dispose();
            m_GroupBox?.Dispose();			
        }

        /// <summary>
        /// These properties re-read their values from SafetyView on each access instead of caching
        /// them.
        /// </summary>
        private ICommandProcessor CommandProcessor
        {
            get { return SafetyView.CommandProcessor; }
        }

        private ICoreObject FailsafeInfoCore
        {
            get { return BusinessLogicHelper.GetFailsafeInfoCore( FCpu ); }
        }

        private IFCpu FCpu
        {
            get { return SafetyView.FCpu.ValueOrThrow(); }
        }

        /// <summary>
        /// The button is disabled first and enabled again only if every check passes, so an early
        /// return always leaves it disabled with an explanatory tooltip.
        /// </summary>
        public void UpdateAddNewRuntimegroupButton()
        {
            m_AddButton.Enabled = false;

            // The count check runs before the version check, so with two runtime groups the
            // tooltip names the maximum count even if the version is incompatible; the limit of 2
            // matches CanAddRuntimegroupLeaf.
            if (m_RuntimegroupLeafs.Count >= 2)
            {
                m_ActualTooltipAddRtg.ToolTipStandardText = new MultiLanguageString("TooltipAddRtgNotPossibleMaxCountOfRtgs", typeof(Resources.Global));
                m_ActualTooltipAddRtg.Active = true;
                return;
            }
            if (!ApplicabeleSafetySystemVersionSelected())
            {
                m_ActualTooltipAddRtg.ToolTipStandardText = new MultiLanguageString("TooltipAddRtgNotPossibleIncompatibleSSV", typeof(Resources.Global));
                m_ActualTooltipAddRtg.Active = true;
                return;
            }

            // The tooltip is switched off when the button is usable, so it only ever explains why
            // adding is blocked.
            m_ActualTooltipAddRtg.Active = false;
            m_AddButton.Enabled = true;
        }

        private bool ApplicabeleSafetySystemVersionSelected()
        {
            // The F-CPU's selected safety system version string must appear in the list of
            // applicable library versions for this CPU.
            return GetApplicableSafetySystemVersions().Contains(SafetyView.FCpu.ValueOrThrow().FProgramSettings.SafetySystemVersion);
        }

        /// <summary>
        /// Adds the given runtimegroupleaf to the RuntimegroupLeafs if it isn't already contained in.
        /// </summary>
        /// <param name="runtimegroupLeaf">runtimegroupleaf we want to add</param>
        public void AddRuntimegroupLeaf(IFailsafeRuntimegroupLeaf runtimegroupLeaf)
        {
            // A null leaf, one already in the list or a third leaf is ignored without any error.
            if(CanAddRuntimegroupLeaf(runtimegroupLeaf))
            {
                m_RuntimegroupLeafs.Add(runtimegroupLeaf);
                // The list is sorted after every add, so UpdateLeaf stacks the children in
                // comparer order and not in the order they were added.
                m_RuntimegroupLeafs.Sort(new FailsafeRuntimegroupComparer());
                // Relayout happens only if this leaf is the active control; see
                // OnIsActiveControlChanged.
                OnIsActiveControlChanged();
            }
        }

        /// <summary>
        /// Removes the given runtimegroupleaf from the RuntimegroupLeafs if it is contained.
        /// </summary>
        /// <param name="runtimegroupLeaf">runtimegroupleaf we want to remove</param>
        public void RemoveRuntimegroupLeaf(IFailsafeRuntimegroupLeaf runtimegroupLeaf)
        {
            if(CanRemoveRuntimegroupLeaf(runtimegroupLeaf))
            {
                m_RuntimegroupLeafs.Remove(runtimegroupLeaf);
                m_RuntimegroupLeafs.Sort(new FailsafeRuntimegroupComparer());
                // The removed leaf is disposed here, so the caller must not use it afterwards.
                runtimegroupLeaf.Dispose();
                OnIsActiveControlChanged();
            }
        }

        /// <summary>
        /// Checks if given runtimegroupLeaf can be removed from this RuntimeGroupLeaf.
        /// </summary>
        /// <param name="runtimegroupLeaf">runtimegroup leaf</param>
        /// <returns>false if leaf or runtimegroupleafs are null or leaf is not contained, otherwise true</returns>
        private bool CanRemoveRuntimegroupLeaf(IFailsafeRuntimegroupLeaf runtimegroupLeaf)
        {
            if (runtimegroupLeaf == null) return false;
            if (m_RuntimegroupLeafs == null) return false;
            if (m_RuntimegroupLeafs.Contains(runtimegroupLeaf) == false) return false;
            
            return true;
        }

        /// <summary>
        /// Checks if given runtimegroupLeaf can be added to this RuntimeGroupLeaf.
        /// </summary>
        /// <param name="runtimegroupLeaf">runtimegroup leaf</param>
        /// <returns>false if leaf or runtimegroupleafs are null, leaf is already contained or the maximum count is reached, otherwise true</returns>
        private bool CanAddRuntimegroupLeaf(IFailsafeRuntimegroupLeaf runtimegroupLeaf)
        {
            if (runtimegroupLeaf == null) return false;
            if (m_RuntimegroupLeafs == null) return false;
            if (m_RuntimegroupLeafs.Contains(runtimegroupLeaf)) return false;
            if (m_RuntimegroupLeafs.Count >= 2) return false;

            return true;
        }

        /// <summary>
        /// Indexer accessor for the Runtimegroupleaf.
        /// </summary>
        /// <param name="key">Runtimegroup as key for dictionary</param>
        /// <returns>Runtimegroupleaf that belongs to the key</returns>
        public IFailsafeRuntimegroupLeaf this[IFRuntimegroup key]
        {
            get
            {
                // Delegates to the ObjectId indexer with key.Id, so a null key throws a
                // NullReferenceException.
                return this[key.Id];
            }
        }
       
        /// <summary>
        /// Indexer accessor for the Runtimegroupleaf.
        /// </summary>
        /// <param name="key">Id as key for dictionary</param>
        /// <returns>Runtimegroupleaf that belongs to the key</returns>
        public IFailsafeRuntimegroupLeaf this[ObjectId key]
        {
            get
            {
                // Linear search that returns the first leaf whose runtime group id matches, or
                // null when none does or the list is empty.
                foreach(IFailsafeRuntimegroupLeaf leaf in m_RuntimegroupLeafs)
                {
                    if(leaf.Runtimegroup.Id == key)
                    {
                        return leaf;
                    }
                }

                return null;
            }
        }

        public List<IFailsafeRuntimegroupLeaf> Runtimegroups
        {
            get 
            { 
                // Returns the live list, not a copy, so changes made by callers bypass CanAdd's
                // duplicate and count checks.
                if (m_RuntimegroupLeafs != null)
                {
                    return m_RuntimegroupLeafs;
                }
                return new List<IFailsafeRuntimegroupLeaf>();
            }
        }

        /// <summary>
        /// Returns <see cref="TreeViewNodeType.Static"/>.
        /// </summary>
        public override TreeViewNodeType TreeViewNodeType
        {
            get { return TreeViewNodeType.Static; }
        }

        /// <summary>
        /// If this leaf is currently active, <see cref="UpdateLeaf" /> will be executed
        /// </summary>
        protected override void OnIsActiveControlChanged()
        {
            if (IsActiveControl)
            {
                UpdateLeaf();
            }
        }

        public override FailsafeLeaf FailsafeLeaf 
        {
            get { return FailsafeLeaf.AddRuntimegroup; }
        }

        /// <summary>
        /// Resource id of the heading of this leaf
        /// </summary>
        protected override string HeadingResourceId
        {
            get { return "HeadingNodeFailsafeRuntimeGroup"; }
        }

        /// <summary>
        /// Returns the help topic of the AddFailsafeRuntimegroup.
        /// </summary>
        /// <returns>Help topic reference</returns>
        public override HelpTopicReference HandleGeneralHelpRequest()
        {
            // Same topic as in OnHelpRequestedOfChild, so F1 on the leaf and on its children opens
            // the same help page.
            return new HelpTopicReference("ProgFail", 1101 );
        }

        #endregion

        #region Private methods     
      
        /// <summary>
        /// General leaf update
        /// </summary>
        private void UpdateLeaf()
        {
            // Child initialization is checked before layout, so each child has its final height
            // when it is positioned.
            if (EditorModeIsNormalOrReferenceProject())
            {
                foreach (IFailsafeRuntimegroupLeaf leaf in m_RuntimegroupLeafs)
                {
                    leaf.CheckInitialization();
                }

                // Children are stacked from the group box's bottom edge, and each one overlaps the
                // previous by 7 pixels; the final height adds the 7 back. Example: with a bottom
                // of 113 and two leaves 100 high, the tops are 113 and 206, top ends at 299 and
                // Height becomes 306.
                int top = m_GroupBox.Bottom;
                foreach (Automation.UI.Controls.UserControl leaf in m_RuntimegroupLeafs)
                {
                    //add leaf at the right position
                    leaf.Top = top;

                    Controls.Add(leaf);
                    top += leaf.Height - 7;
                }
                Height = top + 7;

                // Runs after the layout so the button state reflects the current number of
                // children.
                UpdateAddNewRuntimegroupButton();
            }
        }
        
        /// <summary>
        /// Opens the dialog to create a new runtimegroup if the user decides to
        /// add new runtimegroup.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddRuntimeGroupClicked(object sender, EventArgs e)
        {
            CreateRuntimegroupDialog();
        }

        private void CreateRuntimegroupDialog()
        {
            // The using block disposes the dialog, so its command and selection flag are read
            // inside it.
            using ( IRuntimegroupDialog dialog = new RuntimegroupDialog( SafetyView ) )
            {
                var result = dialog.ShowRuntimeGroupDialog( FailsafeInfoCore );
                var command = dialog.ICommand;
                var selectRuntimegroup = dialog.SelectRuntimegroup;               

                if (result == DialogResult.OK)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    // The command is replaced by the result of Execute, which is why it is checked
                    // for null before its result is used.
                    command = CommandProcessor.Execute(command);
                    // The new group is selected only if the command returned an IFRuntimegroup and
                    // the dialog asked for selection.
                    if (command != null && (command.CommandResult.ReturnValue is IFRuntimegroup) && selectRuntimegroup)
                    {
                        IFRuntimegroup createdRuntimegroup = (IFRuntimegroup)command.CommandResult.ReturnValue;
                        SafetyView.SelectRuntimegroupLeaf(createdRuntimegroup);
                    }
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        private IList<string> GetApplicableSafetySystemVersions()
        {
            // The safety library is looked up by the author "SafeSys", and its LibGUID string is
            // parsed by the Guid constructor, which throws a FormatException if the string is
            // malformed.
            Guid safetyLibId = new Guid( SafetyView.LibraryKnowHow.GetFLibDescrByAuthor( "SafeSys" ).LibGUID );
            return SafetyView.LibraryVersionService.GetApplicableLibraryVersions(safetyLibId, SafetyView.Cpu).ToList();
        }

        /// <summary>
        /// Forward request to the parent windows object
        /// </summary>
        protected override void OnHelpRequestedOfChild( object sender, HelpEventArgs helpEvent )
        {
            // Only events that no one has handled yet are taken, and they are marked handled
            // before the help is shown so that other handlers skip them.
            if ( !helpEvent.Handled )
            {
                helpEvent.Handled = true;

                HelpTopicReference helpTopicReference = new HelpTopicReference("ProgFail", 1101);
                HelpProviderManager.ShowContextHelp( helpTopicReference );
            }
        }
        #endregion 
	}
}
