/*
 * Exposes the F-program's frame logic blocks as links held on the CPU model's failsafe info core
 * object. The FEtLI schema and the runtime control block use relation links, and the other blocks
 * use string-named expando links; each kind has its own LinkExists, GetBlock and SetBlock
 * overload. Callers are expected to check the matching Has property before reading a block,
 * because the getters throw when the link is missing. The enumerator yields only the blocks whose
 * Has check passes, in a fixed order.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  internal class FProgramFrameLogicBlocksOverFInfo : IFProgramFrameLogicBlocks, 
    IEnumerable<IFBlock>,
    IEnumerable,
    ITRefExpandoCleanUp
  {
    private readonly IFCpuModel m_FCpuModel;
    private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

    public FProgramFrameLogicBlocksOverFInfo(
      IFCpuModel fCpuModel,
      IFailsafeObjectFactory failsafeObjectFactory)
    {
      this.m_FCpuModel = fCpuModel ?? throw new ArgumentNullException(nameof (fCpuModel));
      this.m_FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof (failsafeObjectFactory));
    }

    /// <summary>
    /// The order is FEtLISchema, FCtrlRuntime, FCtrlSm, FCtrlBaseId, then the global context
    /// adaption block. Each Has check runs once per enumeration, and the relation-link checks can
    /// remove stale links while the enumeration runs.
    /// </summary>
    public IEnumerator<IFBlock> GetEnumerator()
    {
      if (this.HasFEtLISchema)
        yield return (IFBlock) this.FEtLISchema;
      if (this.HasCtrlRuntime)
        yield return (IFBlock) this.FCtrlRuntime;
      if (this.HasCtrlSm)
        yield return (IFBlock) this.FCtrlSm;
      if (this.HasCtrlBaseId)
        yield return (IFBlock) this.FCtrlBaseId;
      if (this.HasGlobalContextAdaptionBlock)
        yield return (IFBlock) this.GlobalContextAdaptionBlock;
    }

    IEnumerator IEnumerable.GetEnumerator() => (IEnumerator) this.GetEnumerator();

    public bool HasFEtLISchema => this.LinkExists(FailsafeInfo.FailsafeInfoToFEtLISchemaCodeBlock);

    public IFFunctionBlock FEtLISchema
    {
      get => this.GetBlock(FailsafeInfo.FailsafeInfoToFEtLISchemaCodeBlock);
      // Removes any existing valid link of the relation before adding the new one, so the relation
      // ends up with only the new target.
      set => this.SetupBlock(value, FailsafeInfo.FailsafeInfoToFEtLISchemaCodeBlock);
    }

    public bool HasCtrlRuntime => this.LinkExists(FailsafeInfo.FailsafeInfoToFCtrlRuntimeCodeBlock);

    public IFFunctionBlock FCtrlRuntime
    {
      get => this.GetBlock(FailsafeInfo.FailsafeInfoToFCtrlRuntimeCodeBlock);
      set => this.SetupBlock(value, FailsafeInfo.FailsafeInfoToFCtrlRuntimeCodeBlock);
    }

    public bool HasCtrlSm
    {
      get
      {
        IFCpu obj;
        // True only when an IFCpu can be created from the model's failsafe info parent, that CPU
        // has program settings that support InformationSecurityLevel, and the expando link exists.
        // The FCtrlSm getter checks none of these CPU conditions.
        return this.m_FailsafeObjectFactory.TryCreate<IFCpu>(this.m_FCpuModel.FailsafeInfoParent, out obj) && obj.HasFProgramSettings && obj.FProgramSettings.FeatureIsSupported(SafetyFeature.InformationSecurityLevel) && this.LinkExists("ExpandoLinkFProgramToFCtrlSmBlock");
      }
    }

    public IFFunctionBlock FCtrlSm
    {
      get => (IFFunctionBlock) this.GetBlock("ExpandoLinkFProgramToFCtrlSmBlock");
      set => this.SetBlock((IFCodeBlock) value, "ExpandoLinkFProgramToFCtrlSmBlock");
    }

    public bool HasCtrlBaseId
    {
      get
      {
        IFCpu obj;
        // Follows the same pattern as HasCtrlSm, but is gated on IsBaseIdSupported instead of the
        // security-level feature.
        return this.m_FailsafeObjectFactory.TryCreate<IFCpu>(this.m_FCpuModel.FailsafeInfoParent, out obj) && obj.IsBaseIdSupported && this.LinkExists("ExpandoLinkFProgramToFCtrlBaseIdBlock");
      }
    }

    public IFFunctionBlock FCtrlBaseId
    {
      get => (IFFunctionBlock) this.GetBlock("ExpandoLinkFProgramToFCtrlBaseIdBlock");
      set => this.SetBlock((IFCodeBlock) value, "ExpandoLinkFProgramToFCtrlBaseIdBlock");
    }

    public IFFunction GlobalContextAdaptionBlock
    {
      get => (IFFunction) this.GetBlock("ExpandoLinkFProgramToGlobalContextAdaptionBlock");
      set => this.SetBlock((IFCodeBlock) value, "ExpandoLinkFProgramToGlobalContextAdaptionBlock");
    }

    public bool HasGlobalContextAdaptionBlock => this.LinkExists("ExpandoLinkFProgramToGlobalContextAdaptionBlock");

    /// <summary>
    /// For both the runtime control relation and the FEtLI schema relation, a link that fails
    /// LinkExists (missing, invalid or a TRef) is removed. Here RemoveLinks runs even when the
    /// target's persistence is read-only, a case that LinkExists itself skips.
    /// </summary>
    public void RemoveTRefExpandoLinks()
    {
      if (!this.LinkExists(FailsafeInfo.FailsafeInfoToFCtrlRuntimeCodeBlock))
        this.CleanUpLink(FailsafeInfo.FailsafeInfoToFCtrlRuntimeCodeBlock);
      if (this.LinkExists(FailsafeInfo.FailsafeInfoToFEtLISchemaCodeBlock))
        return;
      this.CleanUpLink(FailsafeInfo.FailsafeInfoToFEtLISchemaCodeBlock);
    }

    private void SetupBlock(IFFunctionBlock value, RelationId link)
    {
      if (this.LinkExists(link))
        this.CleanUpLink(link);
      this.SetBlock(value, link);
    }

    private void CleanUpLink(RelationId link) => this.m_FCpuModel.FailsafeInfoCore.RemoveLinks(link);

    private void SetBlock(IFCodeBlock block, RelationId link) => this.m_FCpuModel.FailsafeInfoCore.AddLink(link, block.ExtractEncapsulatedCoreObject());

    /// <summary>
    /// Counts a relation link only when its target is valid and not a TRef. A link to an invalid or
    /// TRef target is removed on the spot unless the target's persistence is read-only, so this
    /// check can change the model.
    /// </summary>
    private bool LinkExists(RelationId link)
    {
      ICoreObject linkedObject;
      if (this.m_FCpuModel.HasFailsafeInfoCore && this.m_FCpuModel.FailsafeInfoCore.TryGetLinkedObject(link, out linkedObject))
      {
        if (linkedObject.IsValid && !linkedObject.IsTRef)
          return true;
        if (!linkedObject.Persistence.IsReadOnly)
          this.CleanUpLink(link);
      }
      return false;
    }

    private void SetBlock(IFCodeBlock block, string link) => this.m_FCpuModel.FailsafeInfoCore.SetExpandoLink<IFailsafeInfoExpando>(link, block.ExtractEncapsulatedCoreObject());

    /// <summary>
    /// Expando links are only looked up. Unlike the relation overload, this one checks neither the
    /// target's validity nor its TRef state, and it removes nothing.
    /// </summary>
    private bool LinkExists(string link)
    {
      ICoreObject linkedObject;
      return this.m_FCpuModel.HasFailsafeInfoCore && this.m_FCpuModel.FailsafeInfoCore.TryGetExpandoLinkedObject<IFailsafeInfoExpando>(link, out linkedObject);
    }

    /// <summary>
    /// Throws when the expando link is missing, and reads FailsafeInfoCore without checking
    /// HasFailsafeInfoCore. The callers cast the result to the expected block type, and that cast
    /// throws if the linked block is of another kind.
    /// </summary>
    private IFCodeBlock GetBlock(string link)
    {
      ICoreObject linkedObject;
      if (!this.m_FCpuModel.FailsafeInfoCore.TryGetExpandoLinkedObject<IFailsafeInfoExpando>(link, out linkedObject))
        throw new InvalidOperationException("FProgram has no block for expando link " + link);
      return this.m_FailsafeObjectFactory.Create<IFCodeBlock>(linkedObject);
    }

    /// <summary>
    /// Goes through LinkExists first, so a stale link is cleaned up and reported as missing instead
    /// of being wrapped by the factory.
    /// </summary>
    private IFFunctionBlock GetBlock(RelationId link)
    {
      if (!this.LinkExists(link))
        throw new InvalidOperationException(string.Format("FProgram has block {0}, ask HasSchema before", (object) link));
      ICoreObject linkedObject = this.m_FCpuModel.FailsafeInfoCore.GetLinkedObject(link);
      return this.m_FailsafeObjectFactory.Create<IFFunctionBlock>(linkedObject);
    }
  }
}
