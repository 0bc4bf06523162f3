/*
 * Collects the trace of one command. Each failsafe change event added is turned into trace entries
 * by the transformer the factory selects, and the entries go into a hash set so equal changes
 * appear once. Filtered changes recorded on the event's trace infos are then added as entries
 * marked filtered out, replacing any equal entry already stored. A bit mask records which event
 * sources fired, and GetActionDoneText reads it back as abbreviations. Finish is meant to run
 * after the last AddEvent: it reads the command's boundary argument and marks the transaction
 * finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.FPlugin.NotificationTrace.Presenter;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;

namespace Siemens.Welrator.Safety.FPlugin.NotificationTrace.Model
{
    internal class NotificationTraceTransaction : INotificationTraceTransaction, INotificationTraceTransactionViewData
    {
        /// <summary>
        /// The trailing space keeps both abbreviations apart when they are combined, giving "PC
        /// ACP".
        /// </summary>
        private readonly string m_ProgramConsistencyAbbr = "PC ";
        private readonly string m_AccessProtectionAbbr = "ACP";
        /// <summary>
        /// Duplicates are dropped using the entries' Equals and GetHashCode, which cover id,
        /// category, identifiers, event source and change type.
        /// </summary>
        private readonly HashSet<INotificationTraceGenericChangeEntry> m_GenericChangeEntries = new HashSet<INotificationTraceGenericChangeEntry>();
        private readonly TransactionNumber m_TransactionNumber;
        private readonly ICommand m_Command;
        private readonly INotificationTraceFactory m_NotificationTraceFactory;

        public string CommandName => m_Command.CommandID;
        public bool IsBoundary { get; private set; }

        public string Result => m_Command.CommandResult.ReturnCode.ToString();

        public string TransactionId => m_TransactionNumber.ToString();

        /// <summary>
        /// Bit n is set once a trace info whose event source has value n fired.
        /// </summary>
        public int ActionDone { get; private set; }

        public bool IsFinished { get; private set; }

        public IEnumerable<INotificationTraceGenericChangeEntry> GenericChangeEntries => m_GenericChangeEntries;

        public NotificationTraceTransaction(TransactionNumber transactionNumber, ICommand command, INotificationTraceFactory notificationTraceFactory)
        {
            m_Command = command ?? throw new ArgumentNullException("command");
            m_NotificationTraceFactory = notificationTraceFactory ?? throw new ArgumentNullException("notificationTraceFactory");
            m_TransactionNumber = transactionNumber ?? throw new ArgumentNullException("transactionNumber");
        }

        IEnumerable<INotificationTraceGenericChangeEntryViewData> INotificationTraceTransactionViewData.ViewGenericChangeEntries => GenericChangeEntries.Cast<INotificationTraceGenericChangeEntryViewData>();

        /// <summary>
        /// Example: both bits set gives "PC ACP", only the consistency bit gives "PC ", only access
        /// protection gives "ACP", and neither gives an empty string.
        /// </summary>
        public string GetActionDoneText()
        {
            var actionText = string.Empty;
            if ((ActionDone & (1 << (int)EventManagerClientIdentificator.ProgramConsistencyChecker)) > 0)
            {
                actionText = m_ProgramConsistencyAbbr;
            }
            if ((ActionDone & (1 << (int)EventManagerClientIdentificator.AccessProtectionChecker)) > 0)
            {
                actionText += m_AccessProtectionAbbr;
            }
            return actionText;
        }

        public int ViewIndex { get; private set; }

        public void SetViewIndex(int index)
        {
            this.ViewIndex = index;
        }

        public bool HasCommand(ICommand command)
        {
            // Null never matches; any other command is compared through the stored command's
            // Equals.
            return command != null && m_Command.Equals(command);
        }

        public void AddEvent(IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs)
        {
            if (failsafeObjectChangedEventArgs != null)
            {
                // Plain entries are added before the filtered ones, so that
                // AddOrUpdateGenericChangeEntry can find and replace their equal counterparts.
                var eventArgsTransformer = this.m_NotificationTraceFactory.GetEventArgsTransformer(failsafeObjectChangedEventArgs);
                foreach (var transformedEvent in eventArgsTransformer.TransformToGenericChangeEntriesEvent(failsafeObjectChangedEventArgs))
                {
                    m_GenericChangeEntries.Add(transformedEvent);
                }

                SetFilteredGenericChangeNotifications(eventArgsTransformer, failsafeObjectChangedEventArgs);
            }
        }

        public void Finish()
        {
            this.IsBoundary = DetermineIsBoundary();
            this.IsFinished = true;
        }

        private void SetFilteredGenericChangeNotifications(IFailsafeObjectChangedEventArgsTransformer eventArgsTransformer, IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs)
        {
            foreach (var failsafeObjectChangedEventBaseTraceInfo in failsafeObjectChangedEventArgs.GetTraceInfos())
            {
                // Example: a firing trace info with source value 3 ORs in 1 << 3 = 8, while a
                // non-firing one ORs in 0 and leaves the mask unchanged.
                this.ActionDone |= (failsafeObjectChangedEventBaseTraceInfo.IsFiringEvent ? 1 : 0) << (int)failsafeObjectChangedEventBaseTraceInfo.EventSource;
                if (failsafeObjectChangedEventBaseTraceInfo.HasFilteredGenericChanges)
                {
                    // Each key is a filter name, which becomes the AdditionalInfo of the entries
                    // built from the changes listed under it.
                    foreach (var filteredChanges in failsafeObjectChangedEventBaseTraceInfo.FilteredGenericChanges)
                    {
                        foreach (var filteredChange in filteredChanges.Value)
                        {
                            var traceEntry = eventArgsTransformer.CreateGenericChangeEntry(filteredChange, failsafeObjectChangedEventArgs, failsafeObjectChangedEventBaseTraceInfo);
                            AddOrUpdateGenericChangeEntry(traceEntry, failsafeObjectChangedEventBaseTraceInfo, filteredChanges.Key);
                        }
                    }
                }
            }
        }

        private void AddOrUpdateGenericChangeEntry(INotificationTraceGenericChangeEntry entry, IFailsafeObjectChangedEventTraceInfo traceInfo, string filterName)
        {
            // An equal stored entry is removed and the new, filtered-out entry is added in its
            // place, so the filtered state wins over the plain entry from AddEvent.
            if (m_GenericChangeEntries.Contains(entry))
            {
                m_GenericChangeEntries.Remove(entry);
                entry.SetFilteredOut(traceInfo.EventSource, filterName);
                m_GenericChangeEntries.Add(entry);
            }
            else
            {
                entry.SetFilteredOut(traceInfo.EventSource, filterName);
                // The set is checked again after marking, so an entry equal to a stored one is
                // never added twice.
                if (!m_GenericChangeEntries.Contains(entry))
                {
                    m_GenericChangeEntries.Add(entry);
                }
            }
        }

        private bool DetermineIsBoundary()
        {
            // Scanning runs from the last argument backwards, so the last "IsTransactionBoundary"
            // argument wins, and its value must be a bool. A command without that argument is not
            // a boundary.
            for (var index = this.m_Command.Arguments.Count - 1; index >= 0; index--)
            {
                if (this.m_Command.Arguments[index].Key.ToString().Equals("IsTransactionBoundary"))
                {
                    return (bool) this.m_Command.Arguments[index].Value;
                }
            }
            return false;
        }
    }
}
