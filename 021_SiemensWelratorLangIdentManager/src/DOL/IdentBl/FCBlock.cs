/*
 * Models an operand ident that refers to a function or a state-graph block, built on
 * CodeBlockOperand. The constructor tags the instance with its business-logic kind, the mismatch
 * override sets which linked block classes are acceptable, and CheckInternal forwards to the base
 * check. The two xref methods describe the reference as a Direct relation from the ident manager's
 * external context object to the linked block, with the usage kind taken from the location's
 * access kind. They then add or remove that relation through the cross-reference coordinator.
 * Accept dispatches to the visitor's FCBlock overload.
 */
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.NotificationService;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal.PLObjects;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities.PersistenceService;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.Basics.Attributes.Internal;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.Basics.Browsing;
using DACAttributes = Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
	/// <summary>
	/// Ident for a reference to a function or a state graph; the linked block kind is
	/// enforced by LinkedBlockTypeMismatch.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("[FCBlock] {Name}  refId={RefId}  state={IdentState}")]
	internal sealed class FCBlock : CodeBlockOperand, IFCBlock
	{
		////CTORS

		internal FCBlock(TempCodeBlockOperandData tempCodeBlockOperandData)
			: base(tempCodeBlockOperandData)
		{
			// Tags the instance with the FCBlock business-logic kind; this assignment runs after
			// the base constructor has consumed the temporary data.
			IdentBl = IdentBusinessLogics.FCBlock;
		}

	    /// <summary>
	    /// Returns true when the linked object is neither a function nor a state graph, so
	    /// both kinds are accepted as a match.
	    /// </summary>
	    protected override bool LinkedBlockTypeMismatch(IIECPLObject iecplObject)
		{
			// Both conditions must hold for a mismatch. A linked OrganizationBlock or ClassMethod
			// returns true, while a Function fails the first test and a StateGraph fails the
			// second, so both return false.
			return iecplObject.Blocktype != BlockClass.Function //it is no FC
				&& iecplObject.Blocktype != BlockClass.StateGraph; //it's a PG
		}

		internal override void CheckInternal(bool checkDeep = false)
		{
			var ia = new IdentAttributes();
			ia.SetDirty(GeneralIdentAttributes.Existence);
			// The checking itself is done by the CodeBlockOperand implementation, with checkDeep
			// passed through unchanged.
			base.CheckInternal(checkDeep);
		}

        public override void AddLocationToXrefDataBase(CrossRefLocation xrefLocation)
        {
            // The source side is the ident manager's external context object, typed for xref
            // through its IBrowsable view, with xrefLocation attached to the description.
            var source = new XrefSourceObjectDescription(
                            IecplXRefSupportUtil.GetSupportedXRefObjectType(this.m_IdentManager.ExternalContext.ContextObject as IBrowsable) ,
                            this.m_IdentManager.ExternalContext.ContextObject,
                            xrefLocation);

            // The target is the block this ident resolves to, described with the xref object type
            // found for it through its IBrowsable view.
            var blockObject = this.GetBlock();
            var target = new XrefObjectDescription(
                            IecplXRefSupportUtil.GetSupportedXRefObjectType(blockObject as IBrowsable),
                            blockObject);

            // The usage kind is derived from the location's access kind, and the relation is
            // always registered as Direct.
            UsageKind usageKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLocation.AccessKind);
            PlcLanguages.CrossReference.XRefDataSourceServiceCoordinator.AddLocation(source, target, XRefRelationType.Direct, usageKind);
        }

        public override void DeleteLocationFromXrefDataBase(CrossRefLocation xrefLocation)
        {
            // Locations with a NetId below 1, such as 0 or a negative value, are ignored and
            // nothing is removed.
            if (xrefLocation.NetId < 1)
            {
                return;
            }

            var blockObject = this.GetBlock();
            // Without a linked block there is no target description to build, so the method
            // returns before touching the xref database.
            if (blockObject == null)
            {
                return;
			}

            var source = new XrefSourceObjectDescription(
                            IecplXRefSupportUtil.GetSupportedXRefObjectType(this.m_IdentManager.ExternalContext.ContextObject as IBrowsable),
                            this.m_IdentManager.ExternalContext.ContextObject,
                            xrefLocation);

            var target = new XrefObjectDescription(
                            IecplXRefSupportUtil.GetSupportedXRefObjectType(blockObject as IBrowsable),
                            blockObject);

			UsageKind usageKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLocation.AccessKind);
            // Source, target, relation type and usage kind are built the same way as in
            // AddLocationToXrefDataBase, so the delete call is symmetric to the add call.
            PlcLanguages.CrossReference.XRefDataSourceServiceCoordinator.DeleteLocation(source, target,XRefRelationType.Direct, usageKind);
        }

        public override void Accept(IIdentVisitor tdv)
		{
			// Double dispatch: the visitor receives this instance through its FCBlock-specific
			// overload.
			tdv.Visit_FCBlock(this);
		}
	}
}
