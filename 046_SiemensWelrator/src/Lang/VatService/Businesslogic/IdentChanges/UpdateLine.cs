/*
 * Coordinates one line's reaction to an ident notification by passing it on to an address handler
 * and a user-value handler. Each prepare or apply call first asks both handlers whether they are
 * affected and forwards the call only to those that are. After deletes and merges it also tells
 * the value handler whether the address side was affected. When either handler takes part in a
 * prepare, m_Prepared is set. FollowUp then runs both handlers' follow-ups, relinks the line to
 * the force status table, resets its property adapters and fires a line change.
 */
using System;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentChanges
{
    internal class UpdateLine : IUpdateOnIdentChange
    {
        /// <summary>
        /// Set when any handler takes part in a prepare and cleared by FollowUpInternal, so the
        /// line-level follow-up runs once per prepared cycle.
        /// </summary>
        private bool m_Prepared;

        private IVarLineInternal Line { get; set; }
        private IUpdateAddressOnIdentChange UpdateAddress { get; set; }
        private IUpdateValueOnIdentChange UpdateUserValue { get; set; }
        private NotificationType NotificationType { get; set; }

        public UpdateLine(IVarLineInternal line, IUpdateAddressOnIdentChange updateAddress, IUpdateValueOnIdentChange updateUserValue, NotificationType notificationType)
        {
            // Null handlers are rejected; the null-object classes fill a side that must never
            // react.
            if (line == null)
                throw new ArgumentNullException("line");
            if (line.IsDeletedOrDisposed)
                throw new ArgumentException("Cannot create UpdateLine for deleted line.", "line");
            if (updateAddress == null)
                throw new ArgumentNullException("updateAddress");
            if (updateUserValue == null)
                throw new ArgumentNullException("updateUserValue");

            Line = line;
            UpdateAddress = updateAddress;
            UpdateUserValue = updateUserValue;
            NotificationType = notificationType;
        }

        public void PrepareDeleted(int refId)
        {
            bool addressCanHandleDeleted = UpdateAddress.CanHandleDeleted(refId);
            bool userValueCanHandleDeleted = UpdateUserValue.CanHandleDeleted(refId);
            // PrepareInternal runs before the handlers prepare, so old line data is remembered
            // before the address handler's PrepareDeleted removes the line's references.
            PrepareInternal(addressCanHandleDeleted || userValueCanHandleDeleted);

            if (addressCanHandleDeleted)
                UpdateAddress.PrepareDeleted(refId);

            if (userValueCanHandleDeleted)
                UpdateUserValue.PrepareDeleted(refId);

            // Called even when neither handler is affected, passing whether the address side is.
            UpdateUserValue.PrepareBecauseOperandChanged(addressCanHandleDeleted);
        }

        public void PrepareMerged(MergedIdents mergedIdents)
        {
            bool addressCanHandleMerged = UpdateAddress.CanHandleMerged(mergedIdents);
            bool userValueCanHandleMerged = UpdateUserValue.CanHandleMerged(mergedIdents);
            PrepareInternal(addressCanHandleMerged || userValueCanHandleMerged);

            if (addressCanHandleMerged)
                UpdateAddress.PrepareMerged(mergedIdents);

            if (userValueCanHandleMerged)
                UpdateUserValue.PrepareMerged(mergedIdents);

            UpdateUserValue.PrepareBecauseOperandChanged(addressCanHandleMerged);
        }

        public void PrepareChanged(IIdent ident)
        {
            bool addressCanHandleChanged = UpdateAddress.CanHandleChanged(ident);
            bool userValueCanHandleChanged = UpdateUserValue.CanHandleChanged(ident);
            PrepareInternal(addressCanHandleChanged || userValueCanHandleChanged);

            if (addressCanHandleChanged)
                UpdateAddress.PrepareChanged(ident);

            if (userValueCanHandleChanged)
                UpdateUserValue.PrepareChanged(ident);

            UpdateUserValue.PrepareBecauseOperandChanged(addressCanHandleChanged);
        }

        public void OnIdentDeleted(int refId)
        {
            // Both capabilities are evaluated before either handler acts, so the value handler's
            // check does not see changes the address handler makes.
            bool addressCanHandleDeleted = UpdateAddress.CanHandleDeleted(refId);
            bool userValueCanHandleDeleted = UpdateUserValue.CanHandleDeleted(refId);

            if (addressCanHandleDeleted)
                UpdateAddress.OnIdentDeleted(refId);

            if (userValueCanHandleDeleted)
                UpdateUserValue.OnIdentDeleted(refId);

            UpdateUserValue.PrepareBecauseOperandChanged(addressCanHandleDeleted);
        }

        public void OnIdentMerged(MergedIdents mergedIdents)
        {
            bool addressCanHandleMerged = UpdateAddress.CanHandleMerged(mergedIdents);
            bool userValueCanHandleMerged = UpdateUserValue.CanHandleMerged(mergedIdents);

            if (addressCanHandleMerged)
                UpdateAddress.OnIdentMerged(mergedIdents);

            if (userValueCanHandleMerged)
                UpdateUserValue.OnIdentMerged(mergedIdents);

            UpdateUserValue.PrepareBecauseOperandChanged(addressCanHandleMerged);

        }

        /// <summary>
        /// Unlike delete and merge, a change is not followed by a PrepareBecauseOperandChanged
        /// call.
        /// </summary>
        public void OnIdentChange(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident)
        {
            bool addressCanHandleChanged = UpdateAddress.CanHandleChanged(ident);
            bool userValueCanHandleChanged = UpdateUserValue.CanHandleChanged(ident);

            if (addressCanHandleChanged)
                UpdateAddress.OnIdentChange(ident);

            if (userValueCanHandleChanged)
                UpdateUserValue.OnIdentChange(ident);
      }

        public void FollowUp()
        {
            // A line deleted during the notification gets no follow-up, neither from its handlers
            // nor at line level.
            if (Line.IsDeletedOrDisposed)
                return;

            UpdateAddress.FollowUp();
            UpdateUserValue.FollowUp();

            FollowUpInternal();
        }
        private void PrepareInternal(bool canUpdate)
        {
            if (canUpdate)
            {
                // Old line data is remembered only for delete notifications while the modify value
                // is in a job.
                if (NotificationType == NotificationType.Delete && Line.ModifyValue != null && Line.ModifyValue.IsInJob)
                    Line.RememberOldVarLineData();

                m_Prepared = true;
            }
        }

        private void FollowUpInternal()
        {
            if (m_Prepared)
            {
                Line.TryToLinkToForceStatusTable();
                Line.Properties.ResetAndUpdatePropertyAdapters();
                Line.FireLineChange();

                m_Prepared = false;
            }
        }
    }
}
