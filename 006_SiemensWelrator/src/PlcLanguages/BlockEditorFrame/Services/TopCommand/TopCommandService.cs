using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.TopCommand
{
  /// <summary>
  /// <para>Straight foward implementation of the <see cref="ITopCommand"/> interface.</para>
  /// <para>To use in conjunction with the <c>CommandFacadeService</c>.</para>
  /// </summary>  
  class TopCommandService : ITopCommand
  {
    /// <inheritdoc/>
    public string CommandID
    {
      get { return m_CommandID; }
    }

    /// <summary>
    /// Creates a new instance of the <see cref="TopCommandService"/> without any command processor attached. 
    /// </summary>
    private TopCommandService()
    {
    }

    /// <summary>
    /// Attaches to the specified <paramref name="commandProcessor"/>.
    /// After the attach, the <see cref="TopCommandService"/> starts listening for commands from the command processor.
    /// </summary>
    public void Attach(ICommandProcessor commandProcessor)
    {
      // Detaching first makes repeated Attach calls safe from double subscription to the same
      // processor.
      Detach();

      m_CommandProcessor = commandProcessor;

      if (m_CommandProcessor != null)
      {
        m_CommandProcessor.Executing += this.CommandProcessor_Executing;
        m_CommandProcessor.Executed += this.CommandProcessor_Executed;
      }
    }

    /// <summary>
    /// Detaches from the currently attached command processor. 
    /// This method is safe to be called multiple times. 
    /// </summary>
    public void Detach()
    {
      if (m_CommandProcessor == null)
      {
        return;
      }

      m_CommandProcessor.Executing -= this.CommandProcessor_Executing;
      m_CommandProcessor.Executed -= this.CommandProcessor_Executed;

      m_CommandProcessor = null;
    }

    /// <summary>
    /// This effectively stores the command ID of the top command.
    /// </summary>
    private void CommandProcessor_Executing(object sender, CommandCancelEventArgs e)
    {
      m_Depth++;

      if (!String.IsNullOrEmpty(m_CommandID))
      {
        // already got the top command
        return;
      }

      // The root command's ID is stored, not the ID of the command being executed.
      m_CommandID = e.RootCommand.CommandID;
    }

    /// <summary>
    /// This will reset the command ID.
    /// </summary>
    private void CommandProcessor_Executed(object sender, CommandCancelEventArgs e)
    {
      // The ID is cleared only when the outermost command has finished.
      if (m_Depth > 0)
      {
        m_Depth--;
      }

      if (m_Depth == 0)
      {
        m_CommandID = null;
      }
    }

    private ICommandProcessor m_CommandProcessor;
    private string m_CommandID;
    private int m_Depth;

    /// <summary>
    /// Due to known performance problem while loading <c>Siemens.Automation.Utilities.Toolbox</c> we use this work around to avoid side effects from these issues
    /// and avoid unnecessary DLC loading.
    /// </summary>
    [DlcBundle(typeof(ITopCommand), DlcBundle.Behavior.Exported)]
    private class Dlc : ProxyDlcBase<TopCommandService>, ITopCommand
    {
      /// <inheritdoc/>
      protected override TopCommandService CreateImplementation()
      {
        var command = new TopCommandService();     
        var commandProcessor = LoadByDlcId<ICommandProcessor>(DlcIds.Platform.CommonServices.CommandProcessor);
        command.Attach(commandProcessor);

        return command;
      }

      /// <inheritdoc/>
      protected override void PreDetach()
      {
        // Event handlers are removed before the proxy detaches, so the processor holds no
        // reference to the implementation.
        Implementation.Detach();
        base.PreDetach();
      }

      /// <value>
      ///   <inheritdoc/>
      /// </value>
      public string CommandID
      {
        get { return Implementation.CommandID; }
      }
    }
  }
}
