/*
 * Models an operand ident that refers to a method block of a class, built on CodeBlockOperand. The
 * constructor tags the instance with its business-logic kind, and the mismatch override accepts
 * only class-method blocks. CheckInternal forwards to the base check. GetParentClassBlockNumber
 * reads the number of the parent of the linked block. The xref methods register or remove a Direct
 * relation from the ident manager's external context object to the linked block, with the usage
 * kind taken from the location's access kind. Accept dispatches to the visitor's MTHBlock
 * overload.
 */
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using DACAttributes = Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.NotificationService;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal.BlockType;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal.PLObjects;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities.PersistenceService;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.ExternalInterfaceImpl;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.PlcLanguages.CrossReference;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
	[System.Diagnostics.DebuggerDisplay("[MTHBlock] {Name}  refId={RefId}  state={IdentState}")]
	internal sealed class MTHBlock : CodeBlockOperand, IMTHBlock
	{
		internal MTHBlock (TempCodeBlockOperandData tempCodeBlockOperandData)
			: base(tempCodeBlockOperandData)
		{
			// Tags the instance with the MTHBlock business-logic kind after the base constructor
			// has taken the temporary data.
			IdentBl = IdentBusinessLogics.MTHBlock;
		}

        public int GetParentClassBlockNumber()
	    {
	        // Walks one level up from the linked block through GetParent and reads the parent's
	        // IGeneralBlockSourceData attribute set; the returned value is the Number stored in
	        // that set.
	        var sourceData = GetBlock().GetParent().GetAttributeSet(typeof(IGeneralBlockSourceData)) as IGeneralBlockSourceData;
	        return sourceData.Number;
	    }

        /// <summary>
        /// Returns true if the linked block is not a method of a class.
        /// </summary>
        protected override bool LinkedBlockTypeMismatch(IIECPLObject iecplObject)
		{
			// Only BlockClass.ClassMethod is accepted; a linked Function, StateGraph or
			// OrganizationBlock each counts as a mismatch.
			return (iecplObject.Blocktype != BlockClass.ClassMethod); //no method of a class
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
                            IecplXRefSupportUtil.GetSupportedXRefObjectType(this.m_IdentManager.ExternalContext.ContextObject as IBrowsable),
                            this.m_IdentManager.ExternalContext.ContextObject,
                            xrefLocation);

            var blockObject = this.GetBlock();
            var target = new XrefObjectDescription(
                            IecplXRefSupportUtil.GetSupportedXRefObjectType(blockObject as IBrowsable),
                            blockObject);

            // The usage kind is derived from the location's access kind, and the relation is
            // always registered as Direct, pointing at the linked method block.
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
            PlcLanguages.CrossReference.XRefDataSourceServiceCoordinator.DeleteLocation(source, target, XRefRelationType.Direct, usageKind);
        }

        public override void Accept(IIdentVisitor tdv)
		{
			// Double dispatch: the visitor receives this instance through its MTHBlock-specific
			// overload.
			tdv.Visit_MTHBlock(this);
		}
	}
}
