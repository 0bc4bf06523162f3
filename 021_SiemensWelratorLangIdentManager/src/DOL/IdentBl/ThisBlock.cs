/*
 * Models the "this" operand, an ident whose only state is a linked block object kept in its
 * TempThisBlockData. It derives from Operand directly. Its display string is the constant "this",
 * and its absolute display string is empty. Checking, adaptation and event-triggered adaptation do
 * nothing. Linking goes through LinkIdentToBlock or SetLinkedBlock. When a different block is
 * stored outside synchronization, the Existence attribute is marked dirty. The linked block is
 * exposed as the external object and through GetBlock.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal.PLObjects;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Resources;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.NotificationService;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.ExternalInterfaceImpl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities.PersistenceService;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DPLExternal.Notification.Events;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.Events;
using Siemens.Welrator.Lang.IdentManager.DPLExternal.Notification.Events.Document;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.Attributes;
using DACAttributes = Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
	[System.Diagnostics.DebuggerDisplay("[ThisBlock] {Name}  refId={RefId}  state={IdentState}")]
	internal sealed class ThisBlock : Operand, IThisBlock
	{

        public DACAttributes.TempThisBlockData ThisBlockData {
            // Explicit cast of the shared IdentData, which throws InvalidCastException if the data
            // held by the base is of another type.
            get { return (DACAttributes.TempThisBlockData)IdentData; }
        }

        internal ThisBlock(DACAttributes.TempThisBlockData tempThisBlockData)
			: base(tempThisBlockData)
		{
		    if (tempThisBlockData == null)
		    {
                // This check runs only after the base constructor has already received the
                // argument.
                throw new ArgumentNullException("tempThisBlockData");
		    }
            IdentBl = IdentBusinessLogics.ThisBlock;
		}


		/// <summary>
		/// Gets the block this ident is linked to.
		/// </summary>
		/// <returns></returns>
		public ICoreObject GetBlock()
		{
			// Returns null until a block has been linked.
			return ThisBlockData.Block;
		}

		/// <summary>
		/// Get the display string
		/// </summary>
		/// <returns>this</returns>
		public override string GetDisplay(IdentDisplayStringStrategies strategy)
		{
			// The same constant is returned for every strategy.
			return "this";
		}

		public override string GetAbsDispString(Siemens.Automation.DomainModel.Mnemonic mnemonic = (Siemens.Automation.DomainModel.Mnemonic) 0)
		{
			// Returns an empty string for any mnemonic.
			return string.Empty;
		}

		internal override void CheckInternal(bool checkDeep = false)
		{
			//nothing to check
		}

		/// <summary>
		/// Adaptation leaves both lists untouched, so this ident is never reported as adapted or
		/// merged here.
		/// </summary>
		internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
		{
		}

        /// <summary>
        /// Change notifications have no effect on this ident.
        /// </summary>
        public override void AdaptTriggeredByEvent(IList<NotificationChangeTypes> changes, IIdentEventDispatcher myEventDispatcher)
		{
		}

		internal void SetLinkedBlock(ICoreObject block, bool synchronizeBl)
		{
		    // Re-linking an equal block is a no-op and leaves the dirty attributes alone. When
		    // nothing is stored yet, this test fails and the assignment below always runs.
		    if (ThisBlockData.Block != null && ThisBlockData.Block.Equals(block))
		    {
				return; //there is no need to reset the same instance again
		    }

		    ThisBlockData.Block = block;
		    // A non-synchronizing change is recorded by marking Existence dirty; with
		    // synchronizeBl true the block is stored without marking anything.
		    if (!synchronizeBl)
		    {
		        this.DirtyAttributes.SetDirty(GeneralIdentAttributes.Existence);
		    }
        }

        internal void LinkIdentToBlock(ICoreObject block)
		{
			// A null block is ignored, so this path cannot clear an existing link. Any other block
			// goes through the non-synchronizing branch, which marks Existence dirty when the
			// block changes.
			if (block == null) return;
			SetLinkedBlock(block, false); //override
		}

		internal ICoreObject BlockObject =>ThisBlockData.Block;

		/// <summary>
		/// The external object is the linked block, which is null until a block is linked.
		/// </summary>
		internal override ICoreObject GetExternalObject() => BlockObject;

		public override void Accept(IIdentVisitor tdv)
		{
			// Double dispatch through the visitor's ThisBlock-specific overload.
			tdv.Visit_ThisBlock(this);
		}
	}
}
