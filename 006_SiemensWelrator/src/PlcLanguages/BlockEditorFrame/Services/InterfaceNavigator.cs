/*
 * Navigates from a compare result to a spot in the block interface editor. The caller stores a
 * command target and an argument list as primary information and may add secondary information,
 * which becomes a second InterfaceNavigator sharing the same command processor. Goto runs the
 * secondary navigator first and then sends an "ITFEditor.GotoLocation" command to the primary
 * target.
 */
using System.Collections;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
  public class InterfaceNavigator : CompareNavigator
  {
    
    #region Members

    /// <summary>
    /// Index 1 holds the column to scroll to and index 2 the navigation path. Index 0 is not read
    /// here.
    /// </summary>
    private IList m_PrimaryArgs;
    private ICommandTarget m_PrimaryTarget;
    private ICommandProcessor m_CommandProcessor;
    /// <summary>
    /// Null until SetSecondaryInformation is called.
    /// </summary>
    private InterfaceNavigator m_SecondaryNavigator;
    
    #endregion

    #region CompareNavigator Members

    public InterfaceNavigator(ICommandProcessor cmdProcessor)
    {
      // A null processor is accepted. ExecuteGoto then does nothing.
      m_CommandProcessor = cmdProcessor;
    }

    public void SetPrimaryInformation(ICommandTarget target, IList args)
    {
      m_PrimaryTarget = target;
      m_PrimaryArgs = args;
    }
    
    public void SetSecondaryInformation(ICommandTarget target, IList args)
    {
      // Each call replaces the previous secondary navigator.
      m_SecondaryNavigator = new InterfaceNavigator(m_CommandProcessor);
      m_SecondaryNavigator.SetPrimaryInformation(target, args);
    }

    #endregion


    #region Overrides of CompareNavigator

    public override MultiLanguageString LocationText
    {
      get
      {
        var mls = new MultiLanguageString("BlockInterface", typeof(GeneralResources));
        return mls;
      }
    }

    public override void Goto(IMessageCell info)
    {
      if (m_SecondaryNavigator != null)
      {
        // The secondary location is visited first, so the primary navigation runs last.
        m_SecondaryNavigator.Goto(info);
      }

      // Without primary arguments only the secondary navigation, if any, takes place.
      if (m_PrimaryArgs != null)
      {
        this.ExecuteGoto();
      }
    }

    protected override int SortValue
    {
      // The base default is 10000 and CompareTo subtracts sort values, so 20000 - 10000 = 10000 >
      // 0 sorts this navigator after default navigators.
      get { return 20000; }
    }

    private void ExecuteGoto()
    {
      if (m_CommandProcessor != null)
      {
        var command = m_CommandProcessor.CreateCommand("ITFEditor.GotoLocation");

        // A null command or a missing target skips the navigation silently.
        if (command != null
            && m_PrimaryTarget != null)
        {
          command.Arguments.Add("ToInterface", true);

          command.Arguments.Add("TheRealCommand", "ScrollToGridItem");
          // we need to navigate to the attribute column
          // we need to adjust this name for retain as the handling of the compare is different
          if (m_PrimaryArgs.Count > 1)
          {
            // is the attribute Retain and is the navigation target always an icell?
            // we need to scroll to the combobox
            if (m_PrimaryArgs[1].ToString() == "RetainAttribute")
            {
              // The compare reports Retain as "RetainAttribute", but the grid column is
              // "RetainCmb". Any other value is passed through unchanged.
              command.Arguments.Add("Column", "RetainCmb");
            }
            else
            {
              command.Arguments.Add("Column", m_PrimaryArgs[1]);
            }
          }

          // navigate the entire path, so the grids will be expanded
          if (m_PrimaryArgs.Count > 2)
          {
            // The full path is passed so the grids along it get expanded.
            command.Arguments.Add("NavigationPath", m_PrimaryArgs[2]);
          }
          
          command.Arguments.Add("SetSelection", "True");

          // Executed on the stored target directly, not through the command processor.
          m_PrimaryTarget.Execute(command);
        }
      }
    }
    #endregion
  }
}
