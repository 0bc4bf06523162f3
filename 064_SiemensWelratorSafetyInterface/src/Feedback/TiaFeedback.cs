/*
 * Posts a batch of feedback entries as a tree of message cells under each entry's CPU cell,
 * reusing existing cells instead of logging duplicates. Send walks the entries in order and
 * switches the CPU cell and per-CPU entry cache only when the CPU changes. For each entry it walks
 * the parent chain from the root down, finding or logging one cell per level under the previous
 * one. The class also implements IMessagePathFactory by passing every call through to the wrapped
 * factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Services;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Feedback
{
    class TiaFeedback : ITiaFeedback, IMessagePathFactory
    {
        readonly IMessagePathFactory m_MessagePathFactory;
        readonly ICommandProcessor m_CommandProcessor;

        public TiaFeedback(IMessagePathFactory messagePathFactory, ICommandProcessor commandProcessor)
        {
            if (messagePathFactory == null)
            {
                throw new ArgumentNullException("messagePathFactory");
            }
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }

            m_MessagePathFactory = messagePathFactory;
            m_CommandProcessor = commandProcessor;
        }

        public void Send(IFeedbackEntry[] feedback)
        {
            if (feedback == null)
            {
                throw new ArgumentNullException("feedback");
            }
            if (feedback.Length == 0)
            {
                return;
            }

            // cpu, cpuCell and entriesCache carry state from one entry to the next. The dictionary
            // keeps one cache per CPU for the whole call, so a CPU that reappears later in the
            // array reuses its earlier cache.
            IUnspecificCpu cpu = null;
            IMessageCell cpuCell = null;
            var cpuCaches = new Dictionary<IUnspecificCpu, FeedbackEntryCache>();
            FeedbackEntryCache entriesCache = null;
            foreach (IFeedbackEntry feedbackEntry in feedback)
            {
                // Returns the CPU for this entry; cpuCell and entriesCache are updated through ref
                // only when that CPU differs from the previous one.
                cpu = PickCpuSpecificDataForEntry(feedbackEntry, cpu, cpuCaches, ref cpuCell, ref entriesCache);

                SendSingle(feedbackEntry, cpuCell, entriesCache);
            }
        }

        private void SendSingle(IFeedbackEntry mainEntry, IMessageCell cpuCell, FeedbackEntryCache entriesCache)
        {
            IEnumerable<IFeedbackEntry> feedbackHierarchy = ResolveEntries(mainEntry);
            IMessageCell currentParent = cpuCell;
            foreach (IFeedbackEntry child in feedbackHierarchy)
            {
                // Each level becomes the parent of the next, so the entry itself ends up as the
                // deepest cell, and ancestors shared with earlier entries are found rather than
                // logged again.
                currentParent = GetOrLogCell(child, currentParent, entriesCache);
            }
        }

        private IUnspecificCpu PickCpuSpecificDataForEntry(IFeedbackEntry mainEntry, IUnspecificCpu cpu, Dictionary<IUnspecificCpu, FeedbackEntryCache> cpuEntriesCache, ref IMessageCell cpuCell, ref FeedbackEntryCache entriesCache)
        {
            IUnspecificCpu upcomingCpu = GetFeedbackCpu(mainEntry);
            // On the first entry cpu is null, so the comparison fails and the cell and cache are
            // set up.
            if (!upcomingCpu.Equals(cpu))
            {
                cpu = upcomingCpu;
                // The CPU cell is fetched again on every change, even for a CPU seen before; only
                // the entry cache is reused.
                cpuCell = GetCpuCell(cpu);
                if (!cpuEntriesCache.TryGetValue(cpu, out entriesCache))
                {
                    entriesCache = new FeedbackEntryCache();
                    cpuEntriesCache[cpu] = entriesCache;
                }
            }

            return cpu;
        }

        IMessageCell GetCpuCell(IUnspecificCpu cpu)
        {
            // The CPU is unwrapped to its core object and cast to IBrowsable for the lookup; a CPU
            // without a cell stops the whole send with an exception.
            IMessageCell cpuCell = m_MessagePathFactory.GetMessageCell((IBrowsable)cpu.ExtractEncapsulatedCoreObject());
            if (cpuCell == null)
            {
                throw new InvalidOperationException(string.Format("No plc feedback entry found for {0}.", cpu.Name));
            }
            return cpuCell;
        }

        IEnumerable<IFeedbackEntry> ResolveEntries(IFeedbackEntry feedback)
        {
            var hierarchy = new LinkedList<IFeedbackEntry>();
            IFeedbackEntry current = feedback;
            // Example: an entry C with parent B, whose parent is A, yields A, B, C. The do-while
            // always adds the entry itself.
            do
            {
                hierarchy.AddFirst(current as IFeedbackEntry);
                current = current.Parent;
            } while (current != null);

            return hierarchy;
        }

        private IUnspecificCpu GetFeedbackCpu(IFeedbackEntry feedback)
        {
            if (feedback == null)
            {
                throw new ArgumentNullException("feedback");
            }
            if (feedback.Cpu == null)
            {
                throw new ArgumentException(@"Feedback did not have correct location object of type IFCpu. Something is wrong with section generation.");
            }
            return feedback.Cpu;
        }

        private IMessageCell GetOrLogCell(IFeedbackEntry feedbackEntry, IMessageCell parent, FeedbackEntryCache entryCache)
        {
            IMessageCell child;
            if (!TryGetLogCell(parent, feedbackEntry, entryCache, out child))
            {
                // Logs a new message under the parent with the mapped message id, the entry's
                // service id and parameters and its location navigator, then records it in the
                // cache so that later lookups of this entry return it.
                child = FeedbackContext.Log(feedbackEntry.ServiceId, FeedbackMessageMap.Default.GetFeedbackMessageId(feedbackEntry.MessageId), DisplayStrategy.Readonly_And_CentralDialog, new MessageCellParameters(CreateLocationNavigator(feedbackEntry), feedbackEntry.MessageParameters), null, parent);
                if (child == null)
                {
                    throw new InvalidOperationException(string.Format("Logging message {0} does not return valid message cell.", feedbackEntry.MessageId));
                }
                entryCache.Add(feedbackEntry, child);
            }

            return child;
        }

        Boolean TryGetLogCell(
           IMessageCell parent,
           IFeedbackEntry feedbackEntry,
           FeedbackEntryCache entriesCache,
           out IMessageCell child)
        {
            // A cache hit returns at once. Otherwise a parent without children cannot hold a
            // match, and the caller must log the cell.
            if (!entriesCache.TryGetValue(feedbackEntry, out child))
            {
                if (parent.ChildrenMessage == null)
                {
                    return false;
                }

                ILocationNavigator locationNavigator = CreateLocationNavigator(feedbackEntry);
                // Cells the cache already knows are skipped, and the first remaining child that
                // matches is taken.
                child =
                    (parent.ChildrenMessage.OfType<IMessageCell>())
                        .FirstOrDefault(
                            t =>
                                !entriesCache.IsCellKnown(t) &&
                                IsMessageMatch(feedbackEntry, locationNavigator, t));

                if (child != null)
                {
                    entriesCache.Add(feedbackEntry, child);
                }
            }

            return child != null;
        }

        private ILocationNavigator CreateLocationNavigator(IFeedbackEntry feedbackEntry)
        {
            return feedbackEntry.EditorDefinition.GetLocationNavigator(m_CommandProcessor, feedbackEntry.PathObject);
        }


        bool IsMessageMatch(IFeedbackEntry feedbackEntry, ILocationNavigator navigator, IMessageCell message)
        {
            // A match needs the mapped message id, the service id, the dynamic parameters in the
            // same order and equal location navigators.
            return
                message.Id.MessageId == FeedbackMessageMap.Default.GetFeedbackMessageId(feedbackEntry.MessageId) &&
                message.Id.ServiceId == feedbackEntry.ServiceId &&
                message.DynamicParameters.SequenceEqual(feedbackEntry.MessageParameters) &&
                AreEqualLocations(message.LocationNavigator, navigator);
        }

        /// <summary>
        /// A missing navigator on either side never matches, so such a cell is never reused through
        /// the child search.
        /// </summary>
        bool AreEqualLocations(ILocationNavigator a, ILocationNavigator b) => a != null && b != null && a.Equals(b);

        /// <summary>
        /// A pure pass-through to the wrapped factory, as are the remaining IMessagePathFactory
        /// members.
        /// </summary>
        public IMessageCell GetMessageCell(IBrowsable messageObject)
        {
            return m_MessagePathFactory.GetMessageCell(messageObject);
        }


        public IMessageCell GetMessageCell(IBrowsable messageObject, string group)
        {
            return m_MessagePathFactory.GetMessageCell(messageObject, group);
        }


        public IFeedbackContext FeedbackContext => m_MessagePathFactory.FeedbackContext;

        public DisplayStrategy DisplayStrategy => m_MessagePathFactory.DisplayStrategy;
        }
    }
