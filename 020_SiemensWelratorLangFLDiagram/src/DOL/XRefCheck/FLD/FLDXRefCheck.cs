/*
 * Runs the cross-reference check for one FLD network. Check builds an instance from the compile
 * unit, ident manager and working context supplied by the network's dependency, then runs it
 * through XRefCheckBase.Run. DoCheckAndRepair chains the UId range step, the location-details or
 * base step, and the DictId step, adding each step's result onto one combined result.
 * AddXRefLocationsOfSourceNet collects the locations the network itself implies. It passes each
 * ident and UId of the network's parts, references, labels and of the network itself to
 * StoreXRefLocations.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.DictId;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.UId;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLExternal.Consistency;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.Base;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.XRefCheckCache.XRefCheckCacheSpecified.Update;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.FLD
{
  internal class FLDXRefCheck : XRefCheckBase
  {
    private readonly IWorkingContext m_WorkingContext;

    private IFLDNet Net { get; }

    protected override string LanguageName
    {
      get
      {
        return "FLD";
      }
    }

    /// <summary>
    /// Net and workingContext must be non-null; the base constructor runs before these checks.
    /// </summary>
    protected FLDXRefCheck(IFLDNet net, ICompileUnit compileUnit, global::Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager, IWorkingContext workingContext, BaseXRefCheckConfiguration configuration)
      : base(compileUnit, identManager, configuration)
    {
      this.Net = net ?? throw new ArgumentNullException(nameof (net));
      this.m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof (workingContext));
    }

    /// <summary>
    /// Entry point. When the network or its dependency is null, the three helpers yield null and
    /// construction fails on those nulls.
    /// </summary>
    public static IXRefCheckResult Check(IFLDNet net, BaseXRefCheckConfiguration config)
    {
      FLDXRefCheck fldxRefCheck = new FLDXRefCheck(net, FLDXRefCheck.GetCompileUnit(net), FLDXRefCheck.GetIdentManager(net), FLDXRefCheck.GetWorkingContext(net), config);
      return fldxRefCheck.Run();
    }

    /// <summary>
    /// Falls back to the network's own name only when the base returns null or empty.
    /// </summary>
    protected override string GetNetworkName()
    {
      string networkName = base.GetNetworkName();
      if (string.IsNullOrEmpty(networkName))
        networkName = this.Net.Name;
      return networkName;
    }

    protected override void AddXRefLocationsOfSourceNet(IDictionary<int, IList<CrossRefLocation>> knownXRefLocations)
    {
      // Call parts are recorded with their block interface and instruction parts with their
      // generic interface. A part that offers both views contributes under both.
      foreach (IFLDPart fldPart in (IEnumerable<IFLDPart>) this.Net.Parts.Values)
      {
        if (fldPart.AsCallPart != null && fldPart.AsCallPart.BlockIF != null)
          this.StoreXRefLocations(knownXRefLocations, fldPart.AsCallPart.BlockIF, fldPart.AsCallPart.UId);
        if (fldPart.AsInstructionPart != null && fldPart.AsInstructionPart.GenericInterface != null)
          this.StoreXRefLocations(knownXRefLocations, fldPart.AsInstructionPart.GenericInterface, fldPart.AsInstructionPart.UId);
      }
      foreach (IFLDReference reference in (IEnumerable<IFLDReference>) this.Net.References.Values)
      {
        if (reference.Ident != null)
          this.StoreXRefLocations(knownXRefLocations, reference.Ident, reference.UId);
      }
      foreach (IFLDLabel label in (IEnumerable<IFLDLabel>) this.Net.Labels.Values)
      {
        if (label.Ident != null)
          this.StoreXRefLocations(knownXRefLocations, label.Ident, label.UId);
      }
      // Both the network's RefId and UId must be non-zero; otherwise the network itself adds no
      // location.
      if (this.Net.RefId == 0 || this.Net.UId == 0)
        return;
      this.StoreXRefLocations(knownXRefLocations, this.IdentManager.Get(this.Net.RefId), this.Net.UId);
    }

    protected override XRefCheckResult DoCheckAndRepair()
    {
      XRefCheckResult result = new XRefCheckResult();
      // The compile unit info is logged as the first step, so later step messages follow it.
      result.LogMessageForStep(new Func<string>(() => this.GetCompileUnitInfo()), true);
      if (this.Configuration.CheckUIdRange)
        result += this.CheckUIdsOfFLDNetwork();
      // Repair forces the detailed location check even when CheckLocationDetails is off; the base
      // check runs only when both are false.
      if (this.Configuration.CheckLocationDetails || this.Configuration.Repair)
        result += this.CheckLocationDetails();
      else
        result += base.DoCheckAndRepair();
      // The DictId check runs regardless of the switches tested above.
      result += this.CheckDictId();
      return result;
    }

    private XRefCheckResult CheckLocationDetails()
    {
      // The content check is created through a factory delegate that captures the network, parent
      // block, ident manager and compile unit ref id.
      LocationContentCheckAdapter locationContentCheckAdapter = new LocationContentCheckAdapter(this.CompileUnit.Parent, new Func<string>(() => this.GetCompileUnitInfo()), (Func<IClientLocationContentCheck>) (() => (IClientLocationContentCheck) new FLDLocationContentCheck(this.Net, this.CompileUnit.Parent, this.IdentManager, this.CompileUnitRefId)));
      return locationContentCheckAdapter.CheckLocationDetails(this.Configuration.NotifyTypeFlag, this.Configuration.Repair);
    }

    private XRefCheckResult CheckUIdsOfFLDNetwork()
    {
      // The compile unit info is passed as a delegate rather than a string, so the adapter
      // evaluates it when it calls it.
      return new FLDUIdCheckAdapter(this.Net, this.CompileUnit?.Parent, (Func<string>) (() => this.GetCompileUnitInfo()), this.Configuration).CheckUIdsOfFLDNetwork();
    }

    private XRefCheckResult CheckDictId()
    {
      return new FLDDictIdCheckAdapter(this.Net, this.CompileUnit, this.CompileUnit.Parent, this.Configuration, (Func<string>) (() => this.GetCompileUnitInfo())).CheckDictId();
    }

    /// <summary>
    /// Each of these helpers returns null for a null network or for a network without a dependency.
    /// </summary>
    private static ICompileUnit GetCompileUnit(IFLDNet net)
    {
      if (net == null)
        return (ICompileUnit) null;
      return net.Dependency?.CompileUnit;
    }

    private static global::Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager GetIdentManager(IFLDNet net)
    {
      if (net == null)
        return (global::Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager) null;
      return net.Dependency?.IdentManager;
    }

    private static IWorkingContext GetWorkingContext(IFLDNet net)
    {
      if (net == null)
        return (IWorkingContext) null;
      return net.Dependency?.WorkingContext;
    }
  }
}
