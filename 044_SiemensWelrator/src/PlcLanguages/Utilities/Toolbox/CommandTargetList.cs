using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
/// <summary>
/// Allows a list of command handlers that are queried one after another.
/// The first handler that is responsible will invoke its Execute method for a certain command.
/// </summary>
public class CommandTargetList : ICommandTarget
{
    #region Fields
    /// <summary>
    /// Order matters: the first responsible target wins, and null entries are skipped.
    /// </summary>
    private readonly List<ICommandTarget> m_Targets = new List<ICommandTarget>();
    private string m_LastCommandID = string.Empty;
    private ICommandTarget m_LastHandler;
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the CommandTargetList class.
    /// </summary>
    public CommandTargetList()
    {
    }

    /// <summary>
    /// Initializes a new instance of the CommandTargetList class. Many handler can be chained.
    /// Their order defines the order how they are asked about their responsibility.
    /// </summary>
    /// <param name="handler">The command handlers that are asked for their responsibility and
    /// which can handle the command.</param>
    public CommandTargetList(params ICommandTarget[] handler)
    {
        m_Targets.AddRange(handler);
    }

    /// <summary>
    /// Initializes a new instance of the CommandTargetList class. Many handler can be chained.
    /// Their order defines the order how they are asked about their responsibility.
    /// </summary>
    /// <param name="handler">The command handlers that are asked for their responsibility and
    /// which can handle the command.</param>
    public CommandTargetList(IEnumerable<ICommandTarget> handler)
    {
        m_Targets.AddRange(handler);
    }
    #endregion

    #region Properties
    public IList<ICommandTarget> Targets
    {
        get
        {
            // The list can be changed through the returned reference, so the cache is dropped on
            // every read of this property.
            m_LastCommandID = string.Empty;
            return m_Targets;
        }
    }
    #endregion

    #region ICommandTarget Members
    string ICommandTarget.CreateMacro(ICommand command)
    {
        ICommandTarget target = FindResponsibleHandler(command);
        return target == null ? null : target.CreateMacro(command);
    }

    CommandResult ICommandTarget.Execute(ICommand command)
    {
        ICommandTarget target = FindResponsibleHandler(command);
        // A new NotHandled result is returned when no target is responsible.
        if (target == null) return new CommandResult(CommandReturnCodes.NotHandled);
        return target.Execute(command);
    }

    void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
    {
        ICommandTarget target = FindResponsibleHandler(command);
        if (target == null)
        {
            simpleDescription = null;
            detailedDescription = null;
            tooltipText = null;
            return;
        }

        target.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
    }

    TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
    {
        ICommandTarget target = FindResponsibleHandler(command);
        return target == null ? TargetUndoBehavior.NoneExplicitlySpecified : target.GetUndoBehavior(command);
    }

    bool ICommandTarget.IsResponsible(ICommand command)
    {
        return FindResponsibleHandler(command) != null;
    }

    bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
    {
        ICommandTarget target = FindResponsibleHandler(command);
        if (target == null) return false;
        return target.UpdateCommandUI(command, updateUI);
    }

    #endregion ICommandTarget Members

    #region Protected Members
    protected ICommandTarget FindResponsibleHandler(ICommand command)
    {
        if (command == null)
        {
            return null;
        }
        // Only a hit is cached; a miss leaves the old ID and handler in place, so the same
        // unclaimed ID is searched again on every call.
        if (command.CommandID == m_LastCommandID && m_LastHandler != null && m_LastHandler.IsResponsible(command))
        {
            // The cached target is asked again, since its responsibility can change between calls.
            return m_LastHandler;
        }

        foreach (ICommandTarget target in m_Targets)
        {
            if (target != null && target.IsResponsible(command))
            {
                m_LastCommandID = command.CommandID;
                m_LastHandler = target;
                return target;
            }
        }
        return null;
    }
    #endregion Protected Members
}
}
