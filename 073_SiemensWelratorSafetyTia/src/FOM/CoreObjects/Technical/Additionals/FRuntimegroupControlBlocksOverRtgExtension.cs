/*
 * Keeps a runtime group's four control instance DBs as relations from the runtime group's core
 * object, read and written through IControlModelLinker. Getters return null when no link exists.
 * Setters first clean up the block's inverse relation, then overwrite the forward link, and always
 * report success. The Remove overrides pass both the runtime group and the block for the matching
 * relation.
 */
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using System;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  internal class FRuntimegroupControlBlocksOverRtgExtension : FRuntimegroupControlBlocksBase
  {
    private readonly IControlModelLinker m_ControlModelLinker;

    public FRuntimegroupControlBlocksOverRtgExtension(
      IFRuntimegroup runtimegroup,
      IControlModelLinker controlModelLinker)
      : base(runtimegroup)
    {
      if (controlModelLinker == null)
        throw new ArgumentNullException(nameof (controlModelLinker));
      this.m_ControlModelLinker = controlModelLinker;
    }

    protected override IFInstanceDataBlock TryGetControl1() => this.TryGetLinkedBlock<IFInstanceDataBlock>(RuntimegroupInfo.RuntimegroupInfoToControl1Idb);

    protected override IFInstanceDataBlock TryGetControl2() => this.TryGetLinkedBlock<IFInstanceDataBlock>(RuntimegroupInfo.RuntimegroupInfoToControl2Idb);

    protected override IFInstanceDataBlock TryGetControlD() => this.TryGetLinkedBlock<IFInstanceDataBlock>(RuntimegroupInfo.RuntimegroupInfoToControlDIdb);

    protected override IFInstanceDataBlock TryGetControlRt() => this.TryGetLinkedBlock<IFInstanceDataBlock>(RuntimegroupInfo.RuntimegroupInfoToCtrlRtIdb);

    /// <summary>
    /// Each setter passes the forward relation together with its matching inverse relation from
    /// RuntimegroupInfo.InRelations.
    /// </summary>
    protected override bool TrySetControl1(IFInstanceDataBlock block) => this.OverwriteLink(block, RuntimegroupInfo.RuntimegroupInfoToControl1Idb, RuntimegroupInfo.InRelations.Control1IdbToRuntimegroupInfo);

    protected override bool TrySetControl2(IFInstanceDataBlock block) => this.OverwriteLink(block, RuntimegroupInfo.RuntimegroupInfoToControl2Idb, RuntimegroupInfo.InRelations.Control2IdbToRuntimegroupInfo);

    protected override bool TrySetControlD(IFInstanceDataBlock block) => this.OverwriteLink(block, RuntimegroupInfo.RuntimegroupInfoToControlDIdb, RuntimegroupInfo.InRelations.ControlDIdbToRuntimegroupInfo);

    protected override bool TrySetControlRt(IFInstanceDataBlock block) => this.OverwriteLink(block, RuntimegroupInfo.RuntimegroupInfoToCtrlRtIdb, RuntimegroupInfo.InRelations.CtrlRtIdbToRuntimegroupInfo);

    /// <summary>
    /// Removal for Control1, Control2 and ControlD is sealed against further overrides, while RT
    /// removal stays overridable.
    /// </summary>
    protected sealed override void RemoveControl1Association(IFInstanceDataBlock block) => this.RemoveLink(block, RuntimegroupInfo.RuntimegroupInfoToControl1Idb);

    protected sealed override void RemoveControl2Association(IFInstanceDataBlock block) => this.RemoveLink(block, RuntimegroupInfo.RuntimegroupInfoToControl2Idb);

    protected sealed override void RemoveControlDAssociation(IFInstanceDataBlock block) => this.RemoveLink(block, RuntimegroupInfo.RuntimegroupInfoToControlDIdb);

    protected override void RemoveControlRtAssociation(IFInstanceDataBlock block) => this.RemoveLink(block, RuntimegroupInfo.RuntimegroupInfoToCtrlRtIdb);

    /// <summary>
    /// Returns null, the default for the reference type T, when the linker finds no block for the
    /// relation from the runtime group's core object.
    /// </summary>
    private T TryGetLinkedBlock<T>(RelationId relationId) where T : class, IFObject
    {
      T linkedBlock;
      return !this.m_ControlModelLinker.TryGetLinkedBlockFrom<T>(this.Runtimegroup.ExtractEncapsulatedCoreObject(), relationId, out linkedBlock) ? default (T) : linkedBlock;
    }

    /// <summary>
    /// The block's inverse relation is cleaned up before the forward link from the runtime group is
    /// overwritten. The return value is true in every case, so a failure can only surface as an
    /// exception from the linker.
    /// </summary>
    private bool OverwriteLink(IFBlock block, RelationId relationId, RelationId inverserRelationId)
    {
      this.m_ControlModelLinker.CleanUpLinks(block, inverserRelationId);
      this.m_ControlModelLinker.OverwriteLink(this.Runtimegroup.ExtractEncapsulatedCoreObject(), block, relationId);
      return true;
    }

    /// <summary>
    /// Passes both ends, the runtime group's core object and the block, so the removal is aimed at
    /// that pair for the given relation.
    /// </summary>
    private void RemoveLink(IFInstanceDataBlock block, RelationId relationId) => this.m_ControlModelLinker.RemoveLink(this.Runtimegroup.ExtractEncapsulatedCoreObject(), block, relationId);
  }
}
