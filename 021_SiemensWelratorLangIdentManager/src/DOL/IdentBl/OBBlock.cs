/*
 * Models an operand ident that refers to an organization block, built on CodeBlockOperand. The
 * constructor tags the instance with its business-logic kind, and the mismatch override accepts
 * only organization blocks. CheckInternal forwards to the base check. There are no xref overrides
 * here, so cross-reference handling is whatever the base class provides.
 */
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DPLExternal.Notification.Events;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.NotificationService;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Symbols.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities.PersistenceService;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal.PLObjects;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal.BlockType;
using Siemens.Welrator.Lang.IdentManager.DPLExternal.Notification.Events.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
	[System.Diagnostics.DebuggerDisplay("[OBBlock] {Name}  refId={RefId}  state={IdentState}")]
	internal sealed class OBBlock : CodeBlockOperand, IOBBlock
	{
		internal OBBlock (TempCodeBlockOperandData tmpCodeBlockOperandData)
			: base(tmpCodeBlockOperandData)
		{
			// Tags the instance with the OBBlock business-logic kind after the base constructor
			// has taken the temporary data.
			IdentBl = IdentBusinessLogics.OBBlock;
		}

		/// <summary>
		/// Returns true if the linked block is not an organization block.
		/// </summary>
		/// <param name="iecplObject"></param>
		/// <returns></returns>
		protected override bool LinkedBlockTypeMismatch(IIECPLObject iecplObject)
		{
			// Any block class other than OrganizationBlock, for example Function or ClassMethod,
			// counts as a mismatch.
			return iecplObject.Blocktype != BlockClass.OrganizationBlock; //it is no OB
		}

		internal override void CheckInternal(bool checkDeep = false)
		{
			var ia = new IdentAttributes();
			ia.SetDirty(GeneralIdentAttributes.Existence);

			// The checking itself is done by the CodeBlockOperand implementation, with checkDeep
			// passed through unchanged.
			base.CheckInternal(checkDeep);
		}

		public override void Accept(IIdentVisitor tdv)
		{
			// Double dispatch through the visitor's OBBlock-specific overload.
			tdv.Visit_OBBlock(this);
		}
	}
}
