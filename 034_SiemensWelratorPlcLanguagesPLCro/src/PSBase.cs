/*
 * Gives program structure classes a shared working context and collects, for a given block, the
 * callees reported by every client-specific callee provider loaded through that context's DLC
 * manager. The constructor stores the context, and the provider list reads it later, so it must be
 * set before CrossRefCallees runs. The callee sets from all providers are merged with Union, so
 * duplicates drop out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Types.Interfaces;
using Siemens.Automation.Basics.Assertion;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.BlockLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.CrossReference;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.IdentManager;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Types;
using Siemens.Welrator.Lang.Model.DOLExternal.DlcsUtilPLC;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.ToolboxWrapper.TiaUtil;


namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  internal  abstract class PSBase
  {
    #region Declarations.
    /// <summary>
    /// Current Working Context.
    /// </summary>
    protected IWorkingContext m_WorkingContext = null;
    #endregion

    #region Constructors.
    /// <summary>
    /// The constructor of the BasePSCollection class.
    /// </summary>
    /// <param name="workingContext">The working context</param>
    protected PSBase(IWorkingContext workingContext)
    {
      this.m_WorkingContext = workingContext;
    }
    #endregion

    /// <summary>
    /// Creates list of all callees defined by the client specific implementation interface IClientSpecificCrossRefCallees.
    /// </summary>
    /// <param name="obBlock">OB to determine callees for.</param>
    /// <returns>List of callees.</returns>
    protected IEnumerable<IIECPLObject> CrossRefCallees(IIECPLObject obBlock)
    {
      // Starting from an empty list means that when no providers are loaded, the result is an
      // empty sequence rather than null.
      IEnumerable<IIECPLObject> callees = new List<IIECPLObject>();
      foreach (IClientSpecificCrossRefCallees clientSpecificCrossRefCallees in ClientSpecificCrossRefCallees.Value)
      {
        // GetCallees runs here, once per provider, but Union is deferred: the merged sequence is
        // built only when the caller enumerates it, using default equality. For example, providers
        // returning {A,B} and {B,C} yield A, B, C.
        callees = callees.Union(clientSpecificCrossRefCallees.GetCallees(obBlock));
      }

      return callees;
    }

    protected IWorkingContext WorkingContext
    {
      get { return m_WorkingContext; }
      set { m_WorkingContext = value; }
    }

    protected Lazy<IEnumerable<IClientSpecificCrossRefCallees>> ClientSpecificCrossRefCallees
    {
      get {
        // Each get creates a new Lazy, so every access loads the providers from the DLC manager
        // again instead of reusing an earlier list.
        return new Lazy<IEnumerable<IClientSpecificCrossRefCallees>>(() =>
        {
          return WorkingContext.DlcManager.LoadAll<IClientSpecificCrossRefCallees>();
        });
      }
    }
  }
}
