/*
 * Represents an ident bound to a linked block whose block class must be DT, adding tracking of the
 * interface-modified timestamp to the base code block operand. The timestamp lives in the
 * TempCBBlockData held as IdentData, and setting it to a new value marks both an extended
 * interface-modified change and the dirty InterfaceModified attribute. During adaptation, a
 * pending IfChanged state causes the timestamp to be copied from the block found during the check.
 * Event-driven adaptation instead reads the timestamp from the current block object and reports
 * the changes to a dispatcher. An upload comparison succeeds only if the interface timestamps
 * match as well as the base timestamps, and cross-reference locations are added to or deleted from
 * the cross-reference service as Uses relations.
 */
#region Using Directives


using System;
using System.Diagnostics;
using System.Collections.Generic;

using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

using Siemens.Automation.ObjectFrame.Notification;

using Siemens.Welrator.FehlerPeko;
using Siemens.Welrator.Lang.Behavior.NamedValueTypes;
using Siemens.Welrator.Lang.Block.Interface.External;
using Siemens.Welrator.Lang.Common.External;
using Siemens.Welrator.Lang.CrossReference.External;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Base;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLPrivate.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.NamedValueTypes.External;
using Siemens.Welrator.Lang.PLInternalTIA.Model;
using Siemens.Welrator.Lang.Platform.Interfaces.External;
using Siemens.Welrator.Lang.SwTarget.Core;
using Siemens.Welrator.Lang.SwTarget.External;
using Siemens.Welrator.Lang.DOLBase.Operand;
using Siemens.Welrator.Lang.DOLExternal.Operand;
using Siemens.Welrator.Lang.TagSystemPrivate.External.TagSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.IdentIdentity;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.StructuredTypeCommon;
using Siemens.Automation.XRef.Data;

using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.MC7plus.External;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.TagSystemInternal.BusinessLogic;
using Siemens.Welrator.Lang.BlockInterface.External;
using Siemens.Welrator.Lang.Knowhow.External.KnowhowProtect;
using Siemens.Welrator.Lang.StructuredTypeCommon;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.PlcLanguages.PortableLayer;
using Siemens.Welrator.Lang.PLInternal.External;
using Siemens.Welrator.Lang.PLInternal.Symbols;

using Siemens.Welrator.Lang.DOLBase.TypeSystem;

using Siemens.Welrator.Lang.Block.BlockData.External;

#endregion

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    [DebuggerDisplay("[CBBlock] {Name}  refId={RefId}  state={IdentState}")]
    internal sealed class CBBlock : CodeBlockOperand, ICBBlock
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="CBBlock"/> class.
        /// </summary>
        /// <param name="tempCBBlockData">The temp CB block data.</param>
        internal CBBlock(TempCBBlockData tempCBBlockData)
            : base(tempCBBlockData)
        {
            // Selects the business-logic entry for this ident kind; the base constructor has
            // already stored tempCBBlockData as IdentData, which CBBlockData later casts back.
            IdentBl = IdentBusinessLogics.CBBlock;
        }

        #endregion Construction

        #region Data

        /// <summary>
        /// Gets the linked block data.
        /// </summary>
        /// <value>The linked block data.</value>
        private TempCBBlockData CBBlockData
        {
            [DebuggerStepThrough]
            get
            {
                // The cast relies on the constructor accepting only a TempCBBlockData; any other
                // IdentData type would throw InvalidCastException here.
                return (TempCBBlockData)IdentData;
            }
        }

        #endregion Data

        #region Attributes

        #region InterfaceModified

        /// <summary>
        /// Gets the interfacemodified
        /// </summary>
        public DateTime InterfaceModified
        {
            get
            {
                return CBBlockData.InterfaceModified;
            }
            internal set
            {
                // Assigning an equal value does nothing, so no change flags or dirty attribute are
                // raised and repeated adaptation with an unchanged timestamp produces no
                // notification.
                if (CBBlockData.InterfaceModified != value)
                {
                    CBBlockData.InterfaceModified = value;
                    // Flags accumulate by OR, so extended changes set earlier stay set here.
                    ExtendedChangeTypes |= ExtendedIdentChangeTypes.IfModified;
                    DirtyAttributes.SetDirty(FbBlockAttributes.InterfaceModified);
                }
            }
        }

        #endregion InterfaceModified

        #endregion Attributes

        #region Check & Adaption

        internal override void CheckInternal(bool checkDeep = false)
        {
            IdentAttributes dirtyAttributes = new();
            dirtyAttributes.SetDirty(GeneralIdentAttributes.Remark);

            base.CheckInternal(checkDeep);
        }

        internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
        {
            base.AdaptInternal(adaptedIdentList, mergedIdentList, adaptDeep);

            // Interface adaptation runs only after the base adaptation, and only when the
            // IfChanged bit is set in the temporary state; CheckAdaptInterfaceTs then copies the
            // timestamp and clears the bit.
            if ((TempIdentState & IdentStates.IfChanged) == IdentStates.IfChanged)
            {
                CheckAdaptInterfaceTs(true);
                // AttributesChanged is reported even when no related block was found or it is a
                // TRef, in which case no timestamp was copied.
                ChangeTypes |= IdentChangeTypes.AttributesChanged;
            }
        }

        protected override bool LinkedBlockTypeMismatch(IIECPLObject iecplObject)
        {
            // Returns true, meaning a mismatch, for every block class except DT, so only DT
            // objects are accepted as linked blocks.
            return iecplObject.Blocktype != BlockClass.DT;
        }

        protected override bool CompareTimeStampsOnUpload(IIECPLTimeStamps iecplTimestamps)
        {
            // Interface timestamps are compared with the precision used for online data, which
            // depends on IsPlusPLC; because of the short-circuit &&, the base comparison runs only
            // if this one succeeds.
            return InternalUtilities.CompareTimeStampsWithOnlinePrecision(iecplTimestamps.InterfaceModified,
                                                                          InterfaceModified,
                                                                          ((Workflow.IdentManager)BaseIdentManagerPrivate).IsPlusPLC)
                   && base.CompareTimeStampsOnUpload(iecplTimestamps);
        }

        #endregion Check & Adaption

        #region TriggeredByEvent

        public override void AdaptTriggeredByEvent(IList<NotificationChangeTypes> changes, IIdentEventDispatcher myEventDispatcher)
        {
            base.AdaptTriggeredByEvent(changes, myEventDispatcher);

            // Notify all changes at once.
            IdentChangeTypes changeTypes = IdentChangeTypes.None;

            // BlockObject is read once into a local so that the null check and the timestamp
            // lookup use the same object.
            ICoreObject blockObject = BlockObject;
            if (null == blockObject)
            {
                return; // Object already deleted, not available any more
            }

            // A null IECPL object and a null TimeStamps both lead to the exception below.
            IIECPLTimeStamps iecplTimestamps = IecplUtilities.GetIECPLObject(blockObject)?.TimeStamps;
            if (null == iecplTimestamps)
            {
                throw new IdentManagerException("FB without timestamps");
            }

            // Setting through the property also sets IfModified in ExtendedChangeTypes and marks
            // the attribute dirty.
            if (iecplTimestamps.InterfaceModified != InterfaceModified)
            {
                InterfaceModified = iecplTimestamps.InterfaceModified;
                changeTypes |= IdentChangeTypes.AttributesChanged;
            }

            // Add changed idents to notification dispatcher
            myEventDispatcher.AddChangedIdent(this, NotificationType.Updated, changeTypes);
            // Two updates are queued: one with the standard change types, which are None if the
            // timestamp was unchanged, and one with the accumulated extended change types.
            myEventDispatcher.AddChangedIdent(this, NotificationType.Updated, ExtendedChangeTypes);
        }

        #endregion TriggeredByEvent

        #region If Timestamp Check & Adaptation

        /// <summary>
        /// With adapt true, the related block's interface timestamp is copied and IfChanged is
        /// cleared; with adapt false, only a difference sets IfChanged, and the bit is not cleared
        /// here. Nothing happens when no related block was found during the check or it is a TRef.
        /// </summary>
        private void CheckAdaptInterfaceTs(bool adapt)
        {
            if (!(RelatedBlockFoundDuringCheck is null) && !RelatedBlockFoundDuringCheck.IsTRef)
            {
                IIECPLTimeStamps? iecplTimestamps = IecplUtilities.GetIECPLObject(RelatedBlockFoundDuringCheck)?.TimeStamps;
                if (null == iecplTimestamps)
                {
                    // A related block without an IECPL object or timestamps is treated as an error
                    // rather than skipped.
                    throw new IdentManagerException("FB without timestamps");
                }

                if (adapt)
                {
                    InterfaceModified = iecplTimestamps.InterfaceModified;

                    // Clearing the bit keeps a later AdaptInternal from adapting the interface
                    // again until a new difference sets it.
                    TempIdentState &= ~IdentStates.IfChanged;
                }
                else
                {
                    if (iecplTimestamps.InterfaceModified != InterfaceModified)
                    {
                        TempIdentState |= IdentStates.IfChanged;
                    }
                }
            }
        }

        #endregion If Timestamp Check & Adaptation

        #region Visitor

        /// <summary>
        /// Accepts the specified tdv.
        /// </summary>
        /// <param name="tdv">The tdv.</param>
        public override void Accept(IIdentVisitor tdv)
        {
            // Double dispatch: the visitor receives this ident through its CBBlock-specific
            // overload.
            tdv.Visit_CBBlock(this);
        }

        #endregion Visitor

        #region XRef

        public override void AddLocationToXrefDataBase(CrossRefLocation xrefLocation)
        {
            // The source of the relation is the ident manager's context object, whose XRef object
            // type is derived from it as IBrowsable, together with the location.
            XrefSourceObjectDescription xrefSourceObjectDescription = new(
                IecplXRefSupportUtil.GetSupportedXRefObjectType(m_IdentManager.ExternalContext.ContextObject as IBrowsable, null),
                m_IdentManager.ExternalContext.ContextObject,
                xrefLocation);

            ICoreObject myBlock = GetBlock();

            // The target is this ident's block, with its XRef type derived the same way; the
            // delete path uses the fixed DataBlock type instead.
            XrefObjectDescription xrefTargetObjectDescription = new(
                IecplXRefSupportUtil.GetSupportedXRefObjectType(myBlock as IBrowsable, null),
                myBlock);

            // The location's access kind is mapped to the usage kind stored with the relation.
            UsageKind usageKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLocation.AccessKind);

            XRefDataSourceServiceCoordinator.AddLocation(xrefSourceObjectDescription,
                                                         xrefTargetObjectDescription,
                                                         XRefRelationType.Uses,
                                                         usageKind,
                                                         XRefUpdateContext.Default);
        }

        public override void DeleteLocationFromXrefDataBase(CrossRefLocation xrefLocation)
        {
            // Locations without valid NetId; Those would delete all locations of the FB!
            if (xrefLocation.NetId < 1)
            {
                return;
            }

            ICoreObject tmpBlock; // We need the name of the CB before its deletion
            if ((tmpBlock = GetBlock()) == null)
            {
                // Block no longer in plc default block folder (e.g. related DT is moved into an instance folder)
                return;
            }

            XrefSourceObjectDescription xrefSourceObjectDescription = new(
                IecplXRefSupportUtil.GetSupportedXRefObjectType(m_IdentManager.ExternalContext.ContextObject as IBrowsable, null),
                m_IdentManager.ExternalContext.ContextObject,
                xrefLocation);

            ICoreObject myBlock = tmpBlock;

            // The target type is fixed to DataBlock here rather than derived from the block as in
            // AddLocationToXrefDataBase.
            XrefObjectDescription xrefTargetObjectDescription = new((XRefObjectType)SPLXRefObjectType.DataBlock, myBlock);

            UsageKind usageKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLocation.AccessKind);

            // Uses the same relation type, access-kind-to-usage-kind mapping and update context as
            // the add path.
            XRefDataSourceServiceCoordinator.DeleteLocation(xrefSourceObjectDescription,
                                                            xrefTargetObjectDescription,
                                                            XRefRelationType.Uses,
                                                            usageKind,
                                                            XRefUpdateContext.Default);
        }

        #endregion XRef
    }
}
