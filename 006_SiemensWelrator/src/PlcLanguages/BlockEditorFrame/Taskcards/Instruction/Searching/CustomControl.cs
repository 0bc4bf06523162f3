/*
 * Builds a small user control that holds a single search text box, placed below a top margin and
 * anchored so it stretches horizontally, and exposes that box through a property. As a service
 * provider it answers requests for IControlFacade with a CustomControlFacade wrapping this
 * control, held in m_ControlFacade, and returns null for any other service type.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Siemens.Automation.CommonServices.Styling.ControlStyle;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Utilities;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching
{

  /// <summary>
  /// This control can be used for configurations to allow displaying a search text entry as toolbar controls.
  /// </summary>
  internal class CustomControl : Automation.UI.Controls.UserControl, IServiceProvider
  {
    private const int c_ControlWidth = 120;
    private const int c_TextBoxYPenalty = 2;
    private const int c_TextBoxHeight = 18;
    private const int c_TextBoxYMargin = 3;


    private Automation.UI.Controls.TextBox m_TextBox;
    private IControlFacade m_ControlFacade;


    /// <summary>
    /// Text box control to enabel users to enter a search string.
    /// </summary>
    public Automation.UI.Controls.TextBox TextBox
    {
      get
      {
        return m_TextBox;
      }
    }
    

    public CustomControl()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      this.m_TextBox = new Automation.UI.Controls.TextBox();
      this.SuspendLayout();
      DpiAwarenessHelper.ApplyAutoScaleDimension(this);
      DpiAwarenessHelper.ApplyAutoScaleMode(this);
      // 
      // m_TextBox
      // 
      this.m_TextBox.AccessibleName = "SearchInstructionToolbarTextBox";
      this.m_TextBox.Location = new System.Drawing.Point(0, c_TextBoxYMargin);
      this.m_TextBox.Size = new System.Drawing.Size(c_ControlWidth, c_TextBoxHeight);
      this.m_TextBox.TabIndex = 0;
      this.m_TextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
      // 
      // CustomControl
      // 
      this.Size = new System.Drawing.Size(c_ControlWidth, c_TextBoxHeight + c_TextBoxYMargin);
      this.Controls.Add(this.m_TextBox);
      this.Name = "SearchInstructionToolbarControl";
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    object IServiceProvider.GetService(Type serviceType)
    {
      if (serviceType == typeof(IControlFacade))
      {
        // The field is passed by reference so the helper can store the facade it creates for later
        // requests.
        return LazyValue.Get(ref m_ControlFacade, () => new CustomControlFacade(this));
      }
      
      
      return null;
    }
  }

}
