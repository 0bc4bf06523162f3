using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using WF = System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  /// <summary>
  /// Write protection callback handler.
  /// </summary>
  class WriteProtectionCallbackHandler
  {
    /// <summary>
    /// Block.
    /// </summary>
    private readonly IBlockBase m_Block;

    /// <summary>
    /// UI working context.
    /// </summary>
    private readonly IWorkingContext m_UIWworkingContext;

    /// <summary>
    /// Write protection password button.
    /// </summary>
    Button m_WriteProtectionPasswordButton;

    /// <summary>
    /// Write protection check box.
    /// </summary>
    CheckBox m_WriteProtectionCheckBox;

    /// <summary>
    /// Write protection property adapter.
    /// </summary>
    IPropertyAdapter m_WriteProtectionPropertyAdapter;

    /// <summary>
    /// Write protection password button property adapter.
    /// </summary>
    IPropertyAdapter m_WriteProtectionPasswordButtonPropertyAdapter;

    /// <summary>
    /// Initializes a new instance of the <see cref="WriteProtectionCallbackHandler"/> class.
    /// </summary>
    /// <param name="uiWworkingContext">UI working context.</param>
    /// <param name="block">Block.</param>
    public WriteProtectionCallbackHandler(IWorkingContext uiWworkingContext, IBlockBase block)
    {
      m_UIWworkingContext = uiWworkingContext;
      m_Block = block;
    }

    /// <summary>
    /// Write protection check box handler.
    /// </summary>
    /// <param name="control">untyped control from sppc file.</param>
    public void WriteProtectionCheckBoxHandler(WF.Control control)
    {
      m_WriteProtectionCheckBox = (CheckBox)control;
      // AutoCheck is off so a click does not toggle the box by itself; the displayed state is set
      // from the block after the command runs.
      m_WriteProtectionCheckBox.AutoCheck = false;
      m_WriteProtectionCheckBox.Click += WriteProtectionCheckBox_Click;
      m_WriteProtectionCheckBox.Disposed += WriteProtectionCheckBox_Disposed;
      m_WriteProtectionPropertyAdapter = GetWriteProtectionPropertyAdapter();
      if (m_WriteProtectionPropertyAdapter != null)
      {
        m_WriteProtectionPropertyAdapter.PropertyChanged += WriteProtection_PropertyChanged;
      }
    }

    /// <summary>
    /// Write protection checkbox click event handler
    /// </summary>
    /// <param name="sender">calling object</param>
    /// <param name="e"> Arguments</param>
    void WriteProtectionCheckBox_Click(object sender, EventArgs e)
    {
      CheckBox checkBox = (CheckBox)sender;
      // Checked still shows the old state, so its negation is the requested state.
      bool setWriteProtection = !checkBox.Checked;

      if (setWriteProtection && ((IIECPLObject)m_Block).IsKnowHowProtected)
      {
        // Write protection can't be enabled on a know how protected block; the box stays unchecked.
        return;
      }

      ICommandProcessor commandProcessor = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<ICommandProcessor>(m_UIWworkingContext);
      ICommand manageCommand = commandProcessor.CreateCommand("IECPL.BlockLogic.ManageWriteProtection");
      manageCommand.CommandObjects = new List<object>() { m_Block };
      manageCommand.Arguments["SetWriteProtection"] = setWriteProtection;
      commandProcessor.Execute(manageCommand);

      // The box reflects the block's actual state, which stays unchanged if the command was
      // cancelled or failed.
      checkBox.Checked = ((IIECPLObject)m_Block).IsWriteProtected;
    }

    /// <summary>
    /// Write protection property changed handler.
    /// </summary>
    /// <param name="sender">calling object</param>
    /// <param name="e">Arguments</param>
    private void WriteProtection_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
    {
      if (!m_WriteProtectionCheckBox.IsDisposed)
      {
        // A missing adapter disables the box.
        m_WriteProtectionCheckBox.Enabled = m_WriteProtectionPropertyAdapter?.Enable ?? false;
      }
    }

    /// <summary>
    /// Write protection checkbox disposed event handler
    /// </summary>
    /// <param name="sender">calling object</param>
    /// <param name="e">Arguments</param>
    void WriteProtectionCheckBox_Disposed(object sender, EventArgs e)
    {
      // Unsubscribing on dispose keeps the adapter from holding this handler and calling it after
      // the control is gone.
      if (m_WriteProtectionPropertyAdapter != null)
      {
        m_WriteProtectionPropertyAdapter.PropertyChanged -= WriteProtection_PropertyChanged;
      }
    }

    /// <summary>
    /// Gets write protection property adapter.
    /// </summary>
    private IPropertyAdapter GetWriteProtectionPropertyAdapter()
    {
      var system = ((IBusinessLogicObject)m_Block).CoreObject as IServiceProvider;

      // Any missing step in the chain (core object, service, container or entry) yields null, and
      // the box is then never re-enabled from property changes.
      return (system?.GetService(typeof(IPropertyContainer)) as IPropertyContainer)?["PlcLanguages.BlockLogic.CodeBlock.WriteProtection"];
    }

    /// <summary>
    /// Write protection password button handler.
    /// </summary>
    /// <param name="control">untyped control from sppc file.</param>
    public void WriteProtectionPasswordButtonHandler(WF.Control control)
    {
      m_WriteProtectionPasswordButton = (Button)control;
      m_WriteProtectionPasswordButton.Click += WriteProtectionPasswordButton_Click;
      m_WriteProtectionPasswordButton.Disposed += WriteProtectionPasswordButton_Disposed;
      m_WriteProtectionPasswordButton.Text = GetWriteProtectionPasswordButtonText();
      m_WriteProtectionPasswordButtonPropertyAdapter = GetWriteProtectionPasswordButtonPropertyAdapter();
      if (m_WriteProtectionPasswordButtonPropertyAdapter != null)
      {
        m_WriteProtectionPasswordButtonPropertyAdapter.PropertyChanged += WriteProtectionPasswordButton_PropertyChanged;
      }
    }

    /// <summary>
    /// Write protection password button click event handler
    /// </summary>
    /// <param name="sender">calling object</param>
    /// <param name="e">Arguments</param>
    void WriteProtectionPasswordButton_Click(object sender, EventArgs e)
    {
      ICommandProcessor commandProcessor = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<ICommandProcessor>(m_UIWworkingContext);
      ICommand manageCommand = commandProcessor.CreateCommand("IECPL.BlockLogic.ManageWriteProtection");
      manageCommand.CommandObjects = new List<object>() { m_Block };
      // Without a SetWriteProtection argument, the same command is expected to handle defining or
      // changing the password.
      commandProcessor.Execute(manageCommand);
    }

    /// <summary>
    /// Write protection password button property changed event handler.
    /// </summary>
    /// <param name="sender">calling object</param>
    /// <param name="e">Arguments</param>
    private void WriteProtectionPasswordButton_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
    {
      // Property changes may arrive after the button is disposed but before its unsubscribe runs.
      if (!m_WriteProtectionPasswordButton.IsDisposed)
      {
        m_WriteProtectionPasswordButton.Text = GetWriteProtectionPasswordButtonText();
      }
    }

    /// <summary>
    /// Write protection password button disposed event handler.
    /// </summary>
    /// <param name="sender">sender.</param>
    /// <param name="e">e.</param>
    void WriteProtectionPasswordButton_Disposed(object sender, EventArgs e)
    {
      if (m_WriteProtectionPasswordButtonPropertyAdapter != null)
      {
        m_WriteProtectionPasswordButtonPropertyAdapter.PropertyChanged -= WriteProtectionPasswordButton_PropertyChanged;
      }
    }

    /// <summary>
    /// Gets write protection password button text.
    /// </summary>
    private string GetWriteProtectionPasswordButtonText()
    {
      return IsWriteProtectionPasswordDefined()
        ? BlockLogicResource.GetMenuString("WriteProtectionChangePassword")
        : BlockLogicResource.GetMenuString("WriteProtectionDefinePassword");
    }

    /// <summary>
    /// Gets write protection password button property adapter.
    /// </summary>
    private IPropertyAdapter GetWriteProtectionPasswordButtonPropertyAdapter()
    {
      return ((IIECPLObject)m_Block).TryGetPropertyAdapter("PlcLanguages.BlockLogic.CodeBlock.WriteProtectionPasswordButton");
    }

    /// <summary>
    /// Is write protection password defined.
    /// </summary>
    private bool IsWriteProtectionPasswordDefined()
    {
      // A block that is not IBlockInternal counts as having no password, so the button offers
      // "define".
      return (m_Block as IBlockInternal)?.CurrentWriteProtectionState.WriteProtectionPasswordDefined == true;
    }
  }
}
