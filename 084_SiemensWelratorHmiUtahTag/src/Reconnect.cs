/*
 * A panel of reconnect options with two parts. In a group box, two radio buttons choose between
 * matching both names and addresses, or a check of the name and address boxes, which are enabled
 * only while the "both" option is off. Below it sits a separate replace-name check box. The
 * internal bool properties read and write the control states directly, so the controls hold all of
 * the panel's state. The constructor builds the layout and sets defaults, then registers localized
 * tooltip help through the context's IHmiHelp service.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Interfaces;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// <para>Summary description for Reconnect.</para>
	/// </summary>
	public class Reconnect : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.UserControl
	{
		private GroupBox groupBox1;
		private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.RadioButton rbBoth;
		private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.RadioButton rbCheck;
		private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckBox chkSymbol;
		private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckBox chkAddress;
		private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckBox chkReplace;

		#region Designer generated code
		/// <summary>
		/// <para>Required designer variable.</para>
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Construction and Destruction

		/// <summary>
		/// <para>Constructor.</para>
		/// </summary>
		public Reconnect( IContext context )
		{
			InitializeComponent();

			// No radio button is set here, so rbBoth stays unchecked and both check boxes stay
			// enabled until ReconnectWithSameAddressesAndNames is assigned.
			ReconnectWithSameNames = true;
			ReconnectWithSameAddresses = false;
			ReconnectReplaceName = true;

			// Must follow InitializeComponent, because it registers help on the controls created
			// there.
			RegisterHelpInterface( context );
		}

		/// <summary>
		/// <para>Register Help: 
		///       - *THIS* as help interface 
		///       - Help for 'groupBox1', 
		///                  'rbBoth', 'rbCheck', 
		///                  'chkSymbol', 'chkAddress' & 
		///                  'chkReplace'. </para> 
		/// </summary>
		private void RegisterHelpInterface( IContext context )
		{
			// If the context offers no IHmiHelp service, the as-cast yields null and the panel
			// simply gets no help.
			IHmiHelp help = ((IServiceProvider)context).GetService( typeof( IHmiHelp ) ) as IHmiHelp;
			if( help != null )
			{
				help.RegisterHelpInterface( this );

				// Each control gets a null context ID and a tooltip text looked up under a key
				// built from its name, scoped by typeof(Reconnect).
				string contextID = null;

				MultiLanguageString gbText = new MultiLanguageString( "groupBox1.ToolTipText", typeof( Reconnect ) );
				help.RegisterHelp( groupBox1, contextID, gbText );
				MultiLanguageString rbBothText = new MultiLanguageString( "rbBoth.ToolTipText", typeof( Reconnect ) );
				help.RegisterHelp( rbBoth, contextID, rbBothText );
				MultiLanguageString rbCheckText = new MultiLanguageString( "rbCheck.ToolTipText", typeof( Reconnect ) );
				help.RegisterHelp( rbCheck, contextID, rbCheckText );
				MultiLanguageString chkSymbolText = new MultiLanguageString("chkSymbol.ToolTipText", typeof(Reconnect));
				help.RegisterHelp( chkSymbol, contextID, chkSymbolText );
				MultiLanguageString chkAddressText = new MultiLanguageString("chkAddress.ToolTipText", typeof(Reconnect));
				help.RegisterHelp( chkAddress, contextID, chkAddressText );
				MultiLanguageString chkReplaceText = new MultiLanguageString("chkReplace.ToolTipText", typeof(Reconnect));
				help.RegisterHelp( chkReplace, contextID, chkReplaceText );
			}
		}

		/// <summary>
		/// <para>Clean up any resources being used.</para>
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Handlers attached in InitializeComponent are detached only on explicit disposal.
			// base.Dispose runs in both cases.
			if( disposing )
			{
				if( chkAddress != null )
				{
					chkAddress.CheckedChanged -= chkAddress_CheckedChanged;
				}

				if( chkSymbol != null )
				{
					chkSymbol.CheckedChanged -= chkSymbol_CheckedChanged;
				}

				if( chkSymbol != null )
				{
					rbBoth.CheckedChanged -= rbBoth_CheckedChanged;
				}

				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#endregion
		#region Component Designer generated code
		/// <summary>
		/// <para>Required method for Designer support - do not modify</para>
		/// <para>the contents of this method with the code editor.</para>
		/// </summary>
		private void InitializeComponent()
		{
            this.groupBox1 = new GroupBox();
            this.chkAddress = new Common.UI.Controls.CheckBox();
            this.chkSymbol = new Common.UI.Controls.CheckBox();
            this.rbCheck = new Common.UI.Controls.RadioButton();
            this.rbBoth = new Common.UI.Controls.RadioButton();
            this.chkReplace = new Common.UI.Controls.CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkAddress);
            this.groupBox1.Controls.Add(this.chkSymbol);
            this.groupBox1.Controls.Add(this.rbCheck);
            this.groupBox1.Controls.Add(this.rbBoth);
            this.groupBox1.Location = new System.Drawing.Point(40, 40);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(600, 160);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            MultiLanguageString mlsgroupBox1 = new MultiLanguageString("groupBoxText", typeof(Reconnect));
            this.groupBox1.Text = mlsgroupBox1.ToString();
            
            // 
            // chkAddress
            // 
            this.chkAddress.Location = new System.Drawing.Point(56, 120);
            this.chkAddress.Name = "chkAddress";
            this.chkAddress.Size = new System.Drawing.Size(512, 24);
            this.chkAddress.TabIndex = 3;
            this.chkAddress.CheckedChanged += new System.EventHandler(this.chkAddress_CheckedChanged);
            MultiLanguageString mlschkAddress = new MultiLanguageString("chkAddressText", typeof(Reconnect));
            this.chkAddress.Text = mlschkAddress.ToString();
            
            // 
            // chkSymbol
            // 
            this.chkSymbol.Location = new System.Drawing.Point(56, 96);
            this.chkSymbol.Name = "chkSymbol";
            this.chkSymbol.Size = new System.Drawing.Size(512, 24);
            this.chkSymbol.TabIndex = 2;
            this.chkSymbol.CheckedChanged += new System.EventHandler(this.chkSymbol_CheckedChanged);
            MultiLanguageString mlschkSymbol = new MultiLanguageString("chkSymbolText", typeof(Reconnect));
            this.chkSymbol.Text = mlschkSymbol.ToString();
            
            // 
            // rbCheck
            // 
            this.rbCheck.Location = new System.Drawing.Point(32, 72);
            this.rbCheck.Name = "rbCheck";
            this.rbCheck.Size = new System.Drawing.Size(536, 24);
            this.rbCheck.TabIndex = 1;
            MultiLanguageString mlsrbCheck = new MultiLanguageString("rbCheckText", typeof(Reconnect));
            this.rbCheck.Text = mlsrbCheck.ToString();
            
            // 
            // rbBoth
            // 
            this.rbBoth.Location = new System.Drawing.Point(32, 32);
            this.rbBoth.Name = "rbBoth";
            this.rbBoth.Size = new System.Drawing.Size(536, 24);
            this.rbBoth.TabIndex = 0;
            this.rbBoth.CheckedChanged += new System.EventHandler(this.rbBoth_CheckedChanged);
            MultiLanguageString mlsrbBoth = new MultiLanguageString("rbBothText", typeof(Reconnect));
            this.rbBoth.Text = mlsrbBoth.ToString();
            
            // 
            // chkReplace
            // 
            this.chkReplace.Location = new System.Drawing.Point(40, 224);
            this.chkReplace.Name = "chkReplace";
            this.chkReplace.Size = new System.Drawing.Size(600, 24);
            this.chkReplace.TabIndex = 1;
            MultiLanguageString mlschkReplace = new MultiLanguageString("chkReplaceText", typeof(Reconnect));
            this.chkReplace.Text = mlschkReplace.ToString();
            
            // 
            // Reconnect
            // 
            this.Controls.Add(this.chkReplace);
            this.Controls.Add(this.groupBox1);
            this.Name = "Reconnect";
            this.Size = new System.Drawing.Size(680, 264);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region Event listeners

        /// <summary>
        /// Only rbBoth has a handler. Because both radio buttons share groupBox1, choosing either
        /// one changes rbBoth.Checked, so this runs on every switch. For example, selecting rbCheck
        /// unchecks rbBoth and enables both check boxes.
        /// </summary>
        private void rbBoth_CheckedChanged( object sender, System.EventArgs e )
		{
			if( rbBoth.Checked )
			{
				chkAddress.Enabled = false;
				chkSymbol.Enabled = false;
			}
			else
			{
				chkAddress.Enabled = true;
				chkSymbol.Enabled = true;
			}
			this.Refresh();
		}
		#endregion

		#region Interne Dienste: Attribute und Methoden
		/// <summary>
		/// <para>Property: ReconnectWithSameAddressesAndNames.</para>
		/// </summary>
		internal bool ReconnectWithSameAddressesAndNames
		{
			set
			{
				// Both buttons are set explicitly. For example, false checks rbCheck, unchecks
				// rbBoth, and through rbBoth_CheckedChanged enables the check boxes.
				rbBoth.Checked = value;
				rbCheck.Checked = !value;
			}
			get
			{
				// Reports rbBoth alone. With neither button checked, as right after construction,
				// this reads false.
				return rbBoth.Checked;
			}
		}

		/// <summary>
		/// <para>Property: ReconnectWithSameNames.</para>
		/// </summary>
		internal bool ReconnectWithSameNames
		{
			set
			{
				// The checked state is kept while the box is disabled, so the getter returns it
				// even when rbBoth is chosen.
				chkSymbol.Checked = value;
			}
			get
			{
				return chkSymbol.Checked;
			}
		}

		/// <summary>
		/// <para>Property: ReconnectWithSameAddresses.</para>
		/// </summary>
		internal bool ReconnectWithSameAddresses
		{
			set
			{
				chkAddress.Checked = value;
			}
			get
			{
				return chkAddress.Checked;
			}
		}

		/// <summary>
		/// <para>Property: ReconnectReplaceName.</para>
		/// </summary>
		internal bool ReconnectReplaceName
		{
			set
			{
				chkReplace.Checked = value;
			}
			get
			{
				return chkReplace.Checked;
			}
		}

        private void chkSymbol_CheckedChanged( object sender, System.EventArgs eventArgs )
        {
        }

        /// <summary>
        /// Attached in InitializeComponent and removed in Dispose. It takes no action, so toggling
        /// the box only changes what ReconnectWithSameAddresses returns.
        /// </summary>
        private void chkAddress_CheckedChanged( object sender, System.EventArgs eventArgs )
        {
        }

        #endregion
    }
}
