/*
 * Routes every ICommandTarget call for a compare editor to one of several editor targets, chosen
 * per command. Each interface method resolves a target through GetCommandTarget and forwards the
 * call unchanged. Commands registered through RouteToMainEditor, and commands without a string
 * ViewId argument, go to the main target. Otherwise the main target and then the additional
 * targets are asked whether they own the view, and the answer for the latest view id is cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter;

namespace Siemens.Welrator.Lang.BlockEditorFrame.Logic.Compare.Services.StartAndClose
{
  internal class CompareCommandDispatcher : IServiceProvider, ICommandTarget
  {
    internal const string CommandArguments_ViewId = "ViewId";

    private readonly IViewResponsibleCommandTarget m_MainTarget;
    private readonly IViewResponsibleCommandTarget[] m_AdditionalTargets;
    /// <summary>
    /// Command ids registered via RouteToMainEditor. They are checked before any view lookup, so
    /// registration overrides the ViewId argument.
    /// </summary>
    private readonly IList<string> m_MainOnlyCommands = new List<string>();
    /// <summary>
    /// Cache of the most recent view id and its resolved target, which is null when no target owned
    /// that view.
    /// </summary>
    private string m_LastViewId;
    private ICommandTarget m_LastCommandTarget;

    public CompareCommandDispatcher(IViewResponsibleCommandTarget mainTarget, params IViewResponsibleCommandTarget[] additionalTargets)
    {
      if (mainTarget == null)
        throw new ArgumentNullException(@"mainTarget");

      // A null params array is accepted and becomes an empty list; only null elements are
      // rejected.
      if (additionalTargets != null && additionalTargets.Contains(null))
        throw new ArgumentException(@"List must not contain null values.", @"additionalTargets");

      m_MainTarget = mainTarget;
      m_AdditionalTargets = additionalTargets ?? new IViewResponsibleCommandTarget[] { };
    }

    public void RouteToMainEditor(string commandId)
    {
      // Duplicates are not filtered, and they have no effect because lookup only uses Contains.
      m_MainOnlyCommands.Add(commandId);
    }

    object IServiceProvider.GetService(Type serviceType)
    {
      if (serviceType == typeof(ICommandTarget))
        return this;

      // A new mapping provider is built on each request, bound to GetCommandTarget so that access
      // checks use the same routing as execution; any other service type yields null.
      return serviceType == typeof(IAcpMappingProvider) ? new CompareCommandAcpMappingProvider(GetCommandTarget) : null;
    }

    #region ICommandTarget Interface

    bool ICommandTarget.IsResponsible(ICommand command)
    {
      ICommandTarget target = GetCommandTarget(command);
      return target.IsResponsible(command);
    }

    bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
    {
      ICommandTarget target = GetCommandTarget(command);
      return target.UpdateCommandUI(command, updateUi);
    }

    CommandResult ICommandTarget.Execute(ICommand command)
    {
      ICommandTarget target = GetCommandTarget(command);
      return target.Execute(command);
    }

    void ICommandTarget.GetDescription(ICommand command, out Siemens.Automation.Basics.MultiLanguageString simpleDescription, out Siemens.Automation.Basics.MultiLanguageString detailedDescription, out Siemens.Automation.Basics.MultiLanguageString tooltipText)
    {
      ICommandTarget target = GetCommandTarget(command);
      target.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
    }

    TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
    {
      ICommandTarget target = GetCommandTarget(command);
      return target.GetUndoBehavior(command);
    }

    string ICommandTarget.CreateMacro(ICommand command)
    {
      ICommandTarget target = GetCommandTarget(command);
      return target.CreateMacro(command);
    }

    #endregion ICommandTarget Interface

    private ICommandTarget GetCommandTarget(ICommand command)
    {
      if (m_MainOnlyCommands.Contains(command.CommandID))
        return m_MainTarget;

      var viewId = GetViewId(command);

      if (viewId == null)
        return m_MainTarget;

      // If we can't pin down which editor should handle the command, we shouldn't handle it either.
      return GetCommandTargetForView(viewId) ?? new NotResponsibleCommandTarget();
    }

    private string GetViewId(ICommand command)
    {
      // The as-cast turns a missing or non-string ViewId into null, which routes the command to
      // the main target.
      return command.Arguments[CommandArguments_ViewId] as string;
    }

    private ICommandTarget GetCommandTargetForView(string viewId)
    {
      // A repeated view id returns the cached target without asking the targets again; for
      // example, two commands in a row for view "A" trigger only one FindResponsibleCommandTarget
      // call.
      if (viewId == m_LastViewId)
        return m_LastCommandTarget;

      m_LastViewId = viewId;
      m_LastCommandTarget = FindResponsibleCommandTarget(viewId);

      return m_LastCommandTarget;
    }

    /// <summary>
    /// The main target is asked first. An unknown view resolves to null, so the caller falls back
    /// to the NotResponsible target.
    /// </summary>
    private ICommandTarget FindResponsibleCommandTarget(string viewId)
    {
      if (m_MainTarget.IsResponsibleForView(viewId))
        return m_MainTarget;

      foreach (var target in m_AdditionalTargets)
      {
        if (target.IsResponsibleForView(viewId))
          return target;
      }

      return null;
    }
  }
}
