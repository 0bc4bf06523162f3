/*
 * Represents a jump label whose consistency depends on how many of its cross-reference locations
 * are declarations. CheckDefinition counts Declare locations and maps zero to LabelNotDefined, one
 * to Ok and more to Undefined. Add, delete and update of locations first call the base
 * implementation inside a transaction. They then recheck with storage writes and fire a
 * consistency change event when the stored state changed. The XrefDataBase methods forward each
 * location to the cross-reference service, using the external context object for both source and
 * target.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    [DebuggerDisplay("[Label] {Name}  refId={RefId}  state={IdentState}")]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Is instanciated by EntityFramework")]
    internal sealed class Label : DOL.IdentBl.Ident, ILabel
    {
        internal Label(TempLabelData tempLabelData) : base(tempLabelData)
        {
            IdentBl = IdentBusinessLogics.Label;
        }

        private TempLabelData LabelData => (TempLabelData)IdentData;

        /// <summary>
        /// Identnummer der Sprungmarke.
        /// </summary>
        public int LabelId
        {
            get => LabelData.LabelId;
            set
            {
                // Unlike BRIVOBEX_UID, this setter always writes and marks the attribute dirty, even
                // when the value does not change.
                EnsureNotInReadOnlyMode();
                using (BaseIdentManagerPrivate.Transaction())
                {
                    LabelData.LabelId = value;
                    DirtyAttributes.SetDirty(LabelAttributes.LabelId);
                }
            }
        }

        #region Object methods

        public override string ToString()
        {
            // Produces text such as "Start, RefId:12" for a label named Start with RefId 12.
            return string.Format("{0}, RefId:{1}", Name, RefId);
        }

        #endregion

        /// <summary>
        /// Prueft Konsistenz. TempState wird gesetzt.
        /// </summary>
        internal override void CheckInternal(bool checkDeep = false)
        {
            // Passing false updates only TempIdentState and leaves the stored IdentState as it is.
            CheckDefinition(false);
        }

        /// <summary>
        /// Hier muessen Aktionen durchgefuehrt werden, die nach dem Hinbenennen ausgefuehrt muessen.
        /// Z.B: ConsistencyChecks()
        /// </summary>
        internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList,
                                             bool adaptDeep = false)
        {
        }

        public override void DeleteLocation(int netId, int uId)
        {
            EnsureNotInReadOnlyMode();
            using (BaseIdentManagerPrivate.Transaction())
            {
                // Temporary labels return early without removing the location, but only after the
                // read-only check and the opening of the transaction.
                if (IsTemporaryIdent)
                {
                    return;
                }

                base.DeleteLocation(netId, uId);

                // The state is recomputed after the removal because the removed location may have
                // been a declaration. For example, deleting one of two Declare locations leaves a
                // count of 1, the state moves from Undefined to Ok, and the event fires.
                if (CheckDefinition(true))
                {
                    SendChangedEvent(this, NotificationType.Event, IdentChangeTypes.Consistency, ExtendedChangeTypes);
                }
            }
        }

        public override void DeleteLocationFromXrefDataBase(CrossRefLocation xrefLocation)
        {
            var source = new XrefSourceObjectDescription(
                IecplXRefSupportUtil.GetSupportedXRefObjectType(m_IdentManager.ExternalContext.ContextObject as IBrowsable, null),
                m_IdentManager.ExternalContext.ContextObject,
                xrefLocation);

            // The target is identified by this label's RefId within the context object, and the
            // usage kind comes from the location's access kind.
            var target = new XrefObjectDescription((XRefObjectType)SPLXRefObjectType.Label, m_IdentManager.ExternalContext.ContextObject, RefId);
            var usageKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLocation.AccessKind);

            XRefDataSourceServiceCoordinator.DeleteLocation(source, target, XRefRelationType.Iecpl, usageKind);
        }

        /// <summary>
        /// Fuegt eine neue Location hinzu
        /// </summary>
        public override void AddLocation(CrossRefLocation xrefLocation, bool exchangeXref)
        {
            EnsureNotInReadOnlyMode();
            using (BaseIdentManagerPrivate.Transaction())
            {
                base.AddLocation(xrefLocation, exchangeXref);

                if (CheckDefinition(true))
                {
                    SendChangedEvent(this, NotificationType.Event, IdentChangeTypes.Consistency, ExtendedChangeTypes);
                }
            }
        }

        public override void AddLocationToXrefDataBase(CrossRefLocation xrefLocation)
        {
            var source = new XrefSourceObjectDescription(
                IecplXRefSupportUtil.GetSupportedXRefObjectType(m_IdentManager.ExternalContext.ContextObject as IBrowsable, null),
                m_IdentManager.ExternalContext.ContextObject,
                xrefLocation);

            // The same context object as in the source also serves as the owner of the target
            // description.
            var walkingContetxObj = m_IdentManager.ExternalContext.ContextObject;
            var target = new XrefObjectDescription((XRefObjectType)SPLXRefObjectType.Label, walkingContetxObj, RefId);
            var usageKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLocation.AccessKind);

            XRefDataSourceServiceCoordinator.AddLocation(source, target, XRefRelationType.Iecpl, usageKind);
        }

        /// <summary>
        /// ueberschreibt OpAdr
        /// </summary>
        /// <param name="xrefLocation">Objekt mit neuen Infos</param>
        public override bool UpdateLocation(CrossRefLocation xrefLocation)
        {
            EnsureNotInReadOnlyMode();
            using (BaseIdentManagerPrivate.Transaction())
            {
                var changed = base.UpdateLocation(xrefLocation);

                // The check runs only when the base reports a change, so an unchanged update
                // neither recomputes nor persists the state.
                if (changed && CheckDefinition(true))
                {
                    SendChangedEvent(this, NotificationType.Event, IdentChangeTypes.Consistency, ExtendedChangeTypes);
                }

                return changed;
            }
        }

        /// <summary>
        /// Always overwrites TempIdentState. With writeToStorage true, it also copies the result
        /// into IdentState and compares against the old stored state; otherwise it compares against
        /// the old temporary state. The return value reports whether the compared state changed.
        /// </summary>
        internal bool CheckDefinition(bool writeToStorage)
        {
            var labelDefinitionCount = 0;
            var identHasChanged = false;

            // The old state is captured before counting, because TempIdentState is overwritten
            // below.
            var oldState = (writeToStorage) ? IdentState : TempIdentState;
            foreach (var crossRefLocation in Locations)
            {
                if (crossRefLocation.AccessKind == CrossRefAccessKind.Declare)
                {
                    labelDefinitionCount++;
                }
            }

            switch (labelDefinitionCount)
            {
                case 0:
                    // A label that is only used and never declared ends here; for example, two
                    // jumps to it without a definition give a count of 0.
                    TempIdentState = IdentStates.LabelNotDefined;
                    break;
                case 1:
                    TempIdentState = IdentStates.Ok;
                    break;
                default:
                    // Wenn ein label mehrfach definiert ist, ist das recht egal, da alle
                    // definitionspositionen das gleiche label-Ident verwenden.
                    // Fehler-Position sind aber nur die nicht-"Declare-Accesses".
                    TempIdentState = IdentStates.Undefined;
                    break;
            }

            if (writeToStorage)
            {
                IdentState = TempIdentState;
                if (IdentState != oldState)
                {
                    identHasChanged = true;
                }
            }
            else
            {
                if (TempIdentState != oldState)
                {
                    identHasChanged = true;
                }
            }

            return identHasChanged;
        }

        private void SendChangedEvent(IIdent ident, NotificationType notificationType, IdentChangeTypes identChangeType,
                                      ExtendedIdentChangeTypes extChangeTypes)
        {
            // A fresh dispatcher is created for each call; the basic and the extended change types
            // are both queued and then fired together.
            IIdentEventDispatcher dispatcher = new IdentEventDispatcher(IdentManagerPrivate.IdentManagerEventProvider);
            dispatcher.AddChangedIdent(ident, notificationType, identChangeType);
            dispatcher.AddChangedIdent(ident, notificationType, extChangeTypes);
            dispatcher.Fire();
        }

        #region Visitor Methoden

        /// <summary>
        /// Double dispatch lets the visitor handle labels through its label-specific method.
        /// </summary>
        public override void Accept(IIdentVisitor tdv)
        {
            tdv.Visit_Label(this);
        }
        #endregion
    }
}
