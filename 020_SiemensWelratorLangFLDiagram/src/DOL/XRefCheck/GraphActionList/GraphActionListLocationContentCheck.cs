/*
 * Adapts a Graph Action List cross-reference owner to the shared location content check. Each
 * CheckLocationDetails call creates a new LocationContentCheck for the parent block, ident manager
 * and compile unit ref id. It feeds that check the expected locations from
 * InventAllExpectedLocationsUIdBased and repairs when asked. The result containers are read from
 * the latest check object, and the explicit IFLDLocationContentCheckForCUC members forward to the
 * public ones.
 */
using System;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.LocationDetailsCheck;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Consistency.XRef;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.GraphActionList
{
  internal partial class GraphActionListLocationContentCheck : IFLDLocationContentCheckForCUC, IClientLocationContentCheck
  {
    private readonly IXRefOwner m_XRefOwner;
    private readonly global::Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager m_IdentManager;
    private readonly IBlockLogicExtractionInterface m_BlockLogicExtractionInterface;
    /// <summary>
    /// Null until CheckLocationDetails runs, so the result containers can only be read after that
    /// call.
    /// </summary>
    private LocationContentCheck m_Check;
    private readonly int m_CompileUnitRefId;
    private readonly IBlock m_Parent;

    public ICheckResultContainer CheckResultContainer
    {
      get
      {
        return this.m_Check.CheckResultContainer;
      }
    }

    public ICheckResultContainer RepairResultContainer
    {
      get
      {
        return this.m_Check.RepairResultContainer;
      }
    }

    /// <summary>
    /// All references must be non-null; the ref id is taken as given.
    /// </summary>
    public GraphActionListLocationContentCheck(IXRefOwner xRefOwner, IBlock parent, global::Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager, int compileUnitRefId, IBlockLogicExtractionInterface blockLogicExtractionInterface)
    {
      this.m_XRefOwner = xRefOwner ?? throw new ArgumentNullException(nameof (xRefOwner));
      this.m_Parent = parent ?? throw new ArgumentNullException(nameof (parent));
      this.m_CompileUnitRefId = compileUnitRefId;
      this.m_IdentManager = identManager ?? throw new ArgumentNullException(nameof (identManager));
      this.m_BlockLogicExtractionInterface = blockLogicExtractionInterface ?? throw new ArgumentNullException(nameof (blockLogicExtractionInterface));
    }

    public void CheckLocationDetails(bool fixXRef)
    {
      // A fresh check object is created per call, so results of an earlier run are replaced rather
      // than accumulated.
      this.m_Check = new LocationContentCheck(this.m_Parent, this.m_IdentManager, this.m_CompileUnitRefId);
      this.m_Check.CheckLocationDetails(this.InventAllExpectedLocationsUIdBased(), fixXRef);
    }

    IResultContainerForCUC IFLDLocationContentCheckForCUC.CheckResultContainer
    {
      get
      {
        // These casts require the shared containers to also implement IResultContainerForCUC;
        // otherwise they throw InvalidCastException.
        return (IResultContainerForCUC) this.CheckResultContainer;
      }
    }

    IResultContainerForCUC IFLDLocationContentCheckForCUC.RepairResultContainer
    {
      get
      {
        return (IResultContainerForCUC) this.RepairResultContainer;
      }
    }

    void IFLDLocationContentCheckForCUC.CheckLocationDetails(bool fixXRef)
    {
      this.CheckLocationDetails(fixXRef);
    }
  }
}
