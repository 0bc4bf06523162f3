using System;
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication.Context;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.Safety.UI.Resources;

namespace Siemens.Welrator.Safety.UI
{
	/// <summary>
	/// Login password view.
	/// </summary>
	internal class LoginPasswordView : ViewService, ILoginPasswordView
	{
		#region Fields

		/// <summary>
		/// textbox for password
		/// </summary>
		private SecureTextBox m_TextBoxPassword = null;

		/// <summary>
		/// label for password
		/// </summary>
		private Siemens.Automation.UI.Controls.Label m_PasswordLabel = null;

		/// <summary>
		/// label for plc name
		/// </summary>
		private Siemens.Automation.UI.Controls.Label m_StationLabel = null;

		/// <summary>
		/// grahic container for key symbol
		/// </summary>
		private Siemens.Automation.UI.Controls.GraphicsContainer m_GraphicContainerKey = null;

		/// <summary>
		/// graphic container for plc symbol
		/// </summary>
		private Siemens.Automation.UI.Controls.GraphicsContainer m_GraphicContainerPlc = null;

		/// <summary>
		/// id for caption
		/// </summary>
		private string m_CaptionId = String.Empty;

		/// <summary>
		/// name of plc
		/// </summary>
		private string m_PlcName = String.Empty;

		/// <summary>
		/// error provider
		/// </summary>
		private ErrorProvider m_ErrorProvider = null;

		/// <summary>
		/// disposed?
		/// </summary>
		private bool m_Disposed = false;

		/// <summary>
		/// dialog or ucm
		/// </summary>
		private bool m_IsOnlineDialog = false;


		#endregion

		#region construction
		/// <summary>
		/// constructor
		/// </summary>
		private LoginPasswordView()
		{
			// designer support
			InitializeComponent();
			// initialize graphics container
			InitializeGraphicContainer();
			// set error provider
			InitializeErrorProvider();
		}

		#endregion

		#region methods
		/// <summary>
		/// initializes the graphics container
		/// </summary>
		private void InitializeGraphicContainer()
		{
			// set symbol for key
			using (Icon keyIcon = new Icon(Global.ICO_KEY, 16, 16))
			using (Icon keyDpiIcon = Siemens.Automation.UI.Dpi.DpiAwarenessHelper.GetIconFromImageResource(keyIcon))
			{
				m_GraphicContainerKey.Image = keyDpiIcon.ToBitmap();
			}
			// set symbol for failsafe device
			using (Icon plcIcon = new Icon(Global.ICO_FailsafeDevice, 16, 16))
			using (Icon plcDpiIcon = Siemens.Automation.UI.Dpi.DpiAwarenessHelper.GetIconFromImageResource(plcIcon))
			{
				m_GraphicContainerPlc.Image = plcDpiIcon.ToBitmap();
			}
		}

		/// <summary>
		/// set the error provider for this usercontrol
		/// </summary>
		private void InitializeErrorProvider()
		{
			// The provider is registered against this control so that the same instance can be
			// unregistered by Dispose; without the registration the view has no error display.
			m_ErrorProvider = new ErrorProvider();
			ErrorProvider.RegisterErrorProvider(this, m_ErrorProvider);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      m_TextBoxPassword = new Siemens.Automation.UI.Controls.SecureTextBox();
      m_GraphicContainerKey = new Siemens.Automation.UI.Controls.GraphicsContainer();
      m_GraphicContainerPlc = new Siemens.Automation.UI.Controls.GraphicsContainer();
      m_PasswordLabel = new Siemens.Automation.UI.Controls.Label();
      m_StationLabel = new Siemens.Automation.UI.Controls.Label();
      this.SuspendLayout();
      // 
      // m_textBoxPassword
      // 
      m_TextBoxPassword.DisplayContextMenu = true;
      m_TextBoxPassword.Location = new System.Drawing.Point(0, 49);
      m_TextBoxPassword.MaxLength = 30;
      m_TextBoxPassword.Name = "m_textBoxPassword";
      m_TextBoxPassword.Size = new System.Drawing.Size(336, 18);
      m_TextBoxPassword.TabIndex = 0;
      m_TextBoxPassword.Text = "";
      // 
      // m_graphicContainerKey
      // 
      m_GraphicContainerKey.CanDrawFocusLine = false;
      m_GraphicContainerKey.Location = new System.Drawing.Point(1, 27);
      m_GraphicContainerKey.Name = "m_graphicContainerKey";
      m_GraphicContainerKey.ResizeMode = Siemens.Automation.UI.Controls.GraphicsContainerResizeModes.None;
      m_GraphicContainerKey.Size = new System.Drawing.Size(16, 16);
      m_GraphicContainerKey.TabIndex = 1;
      // 
      // m_graphicContainerPlc
      // 
      m_GraphicContainerPlc.CanDrawFocusLine = false;
      m_GraphicContainerPlc.Location = new System.Drawing.Point(1, 1);
      m_GraphicContainerPlc.Name = "m_graphicContainerPlc";
      m_GraphicContainerPlc.ResizeMode = Siemens.Automation.UI.Controls.GraphicsContainerResizeModes.None;
      m_GraphicContainerPlc.Size = new System.Drawing.Size(16, 16);
      m_GraphicContainerPlc.TabIndex = 2;
      // 
      // m_passwordLabel
      // 
      m_PasswordLabel.Location = new System.Drawing.Point(24, 24);
      m_PasswordLabel.Name = "m_passwordLabel";
      m_PasswordLabel.Size = new System.Drawing.Size(304, 18);
      m_PasswordLabel.TabIndex = 3;
      m_PasswordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // m_stationLabel
      // 
      m_StationLabel.Location = new System.Drawing.Point(24, 0);
      m_StationLabel.Name = "m_stationLabel";
      m_StationLabel.Size = new System.Drawing.Size(304, 18);
      m_StationLabel.TabIndex = 4;
      m_StationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // LoginPasswordView
      // 
      this.Controls.Add(m_TextBoxPassword);
      this.Controls.Add(m_GraphicContainerKey);
      this.Controls.Add(m_GraphicContainerPlc);
      this.Controls.Add(m_PasswordLabel);
      this.Controls.Add(m_StationLabel);
      this.Name = "LoginPasswordView";
      this.Size = new System.Drawing.Size(304, 91);
      DpiAwarenessHelper.ApplyAutoScaleMode(this);
      DpiAwarenessHelper.ApplyAutoScaleDimension(this);
      this.ResumeLayout(false);
    }
		#endregion

		#endregion

		#region overrides

		/// <summary>
		/// sets disposed to false
		/// </summary>
		protected override void OnPostAttach()
		{
			// A view can be attached again after a close, so the flag is reset here to let the
			// next close release the images and the error provider once more.
			m_Disposed = false;
		}

		/// <summary>
		/// dispose the control
		/// </summary>
		protected override void OnClose()
		{
			// Closing can happen after a dispose has already run, and the guard keeps Dispose from
			// being entered twice by this path.
			if (!m_Disposed)
			{
				Dispose(true);
			}
		}

		/// <summary>
		/// set payload + update gui
		/// </summary>
		/// <param name="payload">payload</param>
		protected override void OnSetPayload(object payload)
		{
			// payload should be PasswordViewPayload
			PasswordViewPayload plDialogPayload = (PasswordViewPayload)payload;
			// change caption id
			m_CaptionId = plDialogPayload.CaptionId;
			// set plc name
			m_PlcName = plDialogPayload.PlcName;
			// set if its an online dialog or an UCM
			m_IsOnlineDialog = plDialogPayload.IsOnlineDialog;
			// set caption
			if (m_PasswordLabel != null)
			{
				// The caption id comes from the payload, so the same view shows different prompt
				// texts depending on the caller.
				m_PasswordLabel.MultiLanguageText = new MultiLanguageString(m_CaptionId, typeof(LoginPasswordView));
			}
			// set station label
			if (m_StationLabel != null)
			{
				// The station heading is formatted with the PLC name from the payload; an empty
				// name still yields the heading text.
				m_StationLabel.MultiLanguageText = new MultiLanguageString("HeadingLabelStation", typeof(LoginPasswordView), m_PlcName);
			}
		}

		/// <summary>
		/// invokes the shortcut mechanism
		/// </summary>
		/// <param name="serviceType">type of service</param>
		/// <returns>object or null</returns>
		protected override object OnGetService(Type serviceType)
		{
			// Service requests are answered only by the shortcut mechanism; any other service type
			// gets whatever that call returns.
			return GetShortcutService(serviceType);
		}

		#endregion


		#region interface implementation
		/// <summary>
		/// Gets the textbox of this usercontrol
		/// </summary>
		SecureTextBox ILoginPasswordView.TextBoxNewPassword
		{
			get
			{ 
				return m_TextBoxPassword; 
			}
		}
	
		#endregion
		#region IDisposable members

		/// <summary>
		/// Dispose object, make dispose safe
		/// </summary>
		/// <param name="disposing">true if disose is called by user, false if it is called by Garbage collector auto-dispose</param>
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing)
				{
					if (m_Disposed == false)
					{
						// Both images were created as new bitmaps in InitializeGraphicContainer
						// and are owned by this view, so they are released here and the references
						// cleared.
						if (m_GraphicContainerKey.Image != null)
						{
							m_GraphicContainerKey.Image.Dispose();
							m_GraphicContainerKey.Image = null;
						}
						if (m_GraphicContainerPlc.Image != null)
						{
							m_GraphicContainerPlc.Image.Dispose();
							m_GraphicContainerPlc.Image = null;
						}
																		
						// The provider is unregistered before it is disposed so that no
						// registration points to a disposed instance.
						if (m_ErrorProvider != null)
						{
							ErrorProvider.UnRegisterErrorProvider(this);					
							m_ErrorProvider.Dispose();
						}

						// Set last, so a failure while releasing leaves the flag false while the
						// finally block still runs the base dispose.
						m_Disposed = true;
					}
				}
			}
			finally
			{
				// The base dispose always runs, even when the release above throws, so the
				// control's own resources are freed.
				base.Dispose(disposing);
			}
		}
		#endregion

		#region event handlers
		/// <summary>
		/// On help requested of child.
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="helpEvent">Help event</param>
		protected override void OnHelpRequestedOfChild(object sender, System.Windows.Forms.HelpEventArgs helpEvent)
		{
			// Marking the event handled stops the help request from travelling further up the
			// parent chain.
			helpEvent.Handled = true;
			// Both the online dialog and the other use open the same help topic.
			HelpProviderManager.ShowContextHelp(new HelpTopicReference("ProgFail", m_IsOnlineDialog ? 1108 : 1108));
		}
		#endregion
	}
}
