using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Notifications;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Filtering
{
    /// <summary>
    /// Document service notification broker that takes notifications from its backing implementation, applies an <see cref="ISplDocumentPredicate"/> to them
    /// and propagates the matching subset of notifications and their <see cref="SplDocumentPredicateExtensions.Map(ISplDocumentPredicate, SplDocument)"/>-ed <see cref="SplDocument"/>.
    /// </summary>
    internal class FilteringSplDocumentNotificationBroker : NotificationDecoratorBase
    {

        private readonly ISplDocumentPredicate m_Predicate;
        /// <summary>
        /// Ids currently treated as in scope. Each decision about what to forward is made against
        /// this set, not by re-checking the predicate on old data.
        /// </summary>
        private readonly HashSet<SplDocumentId> m_MatchingDocuments;

        /// <summary>
        /// Initializes a new instance of the <see cref="FilteringSplDocumentNotificationBroker"/> class.
        /// </summary>
        /// <param name="implementation">The document service notification broker to wrap.</param>
        /// <param name="predicate">The predicate to apply</param>
        /// <param name="documentService">The document service the notifications belong to. Is required to pre-load the known matching documents.</param>
        /// <exception cref="ArgumentNullException"><paramref name="predicate"/> or <paramref name="documentService"/>> is null.</exception>
        public FilteringSplDocumentNotificationBroker(ISplDocumentNotificationService implementation, ISplDocumentPredicate predicate, ISplDocumentService documentService) : base(implementation)
        {
            this.m_Predicate = predicate ?? throw new ArgumentNullException(nameof(predicate));
            if (documentService is null)
            {
                throw new ArgumentNullException(nameof(documentService));
            }

            // This class handles the incoming changes with regard to what to forward and what not. 
            // Therefore we require a snapshot of the documents that match our predicate.
            this.m_MatchingDocuments = documentService.GetDocuments().Select(l => l.Id).ToHashSet();
        }

        /// <inheritdoc/>
        protected override void PropagateNotifications(IEnumerable<ISplDocumentChange> changes, SplDocumentChangeScope scope)
        {
            var notificationsMapped = new List<ISplDocumentChange>();

            foreach (var change in changes)
            {
                var changes_ = change.Changes;
                var extendedChanges_ = (change as ISplDocumentChangeInternal)?.ExtendedChanges ?? SplDocumentExtendedChanges.None;

                // Create is checked before Delete, so a change carrying both flags is handled as a
                // create.
                if (changes_.HasFlag(SplDocumentChanges.Create))
                {
                    // Add returns false for an id that is already tracked, so a repeated Create is
                    // not forwarded twice. Extended changes are dropped on creates.
                    if (m_Predicate.Matches(change.Document) && m_MatchingDocuments.Add(change.Document.Id))
                    {
                        notificationsMapped.Add(new SplDocumentChange(change.Document.Map(m_Predicate), SplDocumentChanges.Create, SplDocumentExtendedChanges.None));
                    }
                }
                else if (changes_.HasFlag(SplDocumentChanges.Delete))
                {
                    // here, we need forced removal and send notifications only when it was succesful. (May have been out of scope --> this is not an error)
                    if (m_MatchingDocuments.Remove(change.Document.Id))
                    {
                        notificationsMapped.Add(new SplDocumentChange(change.Document.Map(m_Predicate), SplDocumentChanges.Delete));
                    }
                }
                else if (changes_ != SplDocumentChanges.None || extendedChanges_ != SplDocumentExtendedChanges.None)
                {
                    if (m_Predicate.Matches(change.Document))
                    {
                        // The document was not tracked before, so it has entered scope.
                        // Subscribers see a Create, not a modification.
                        if (m_MatchingDocuments.Add(change.Document.Id))
                        {
                            // NOTE: there might be the case 'modified content and name merely goes into scope'.
                            // In this (rare) case, we would have create with no change flags. 
                            // To simplify implementation, we do not issue the modify flag in a second cycle.
                            notificationsMapped.Add(new SplDocumentChange(change.Document.Map(m_Predicate), SplDocumentChanges.Create));
                        }
                        else
                        {
                            var newDocMapped = change.Document.Map(m_Predicate);
                            // A missing PreviousDocument maps to null. Equals then returns false,
                            // so the change is always forwarded.
                            var oldDocMapped = change.PreviousDocument is null ? null : change.PreviousDocument.Map(m_Predicate);

                            // Only Id, Name and Path of the mapped documents are compared. A
                            // name or path change that is invisible after mapping is dropped;
                            // content-only and extended changes are always forwarded.
                            if (!Equals(newDocMapped, oldDocMapped) || Equals(change.Document, change.PreviousDocument) || extendedChanges_ != SplDocumentExtendedChanges.None)
                            {
                                // all good
                                notificationsMapped.Add(new SplDocumentChange(newDocMapped, changes_, extendedChanges_, oldDocMapped));
                            }
                            // else no change (relative to predicate)
                        }
                    }
                    else // OUT OF SCOPE
                    {
                        // The document no longer matches. If it was tracked, subscribers see a
                        // Delete, so their view stays consistent with GetDocuments.
                        if (m_MatchingDocuments.Remove(change.Document.Id))
                        {
                            notificationsMapped.Add(new SplDocumentChange(change.Document.Map(m_Predicate), SplDocumentChanges.Delete));
                        }
                        // else: not in scope, do nothing.
                    }
                }
                // else ignore changes without any change flags
            }

            // If every change was filtered out, nothing is propagated, so subscribers never
            // receive an empty batch.
            if (notificationsMapped.Count == 0)
            {
                return;
            }

            base.PropagateNotifications(notificationsMapped, scope);
        }

        /// <summary>
        /// Name and Path segments are compared with ordinal case sensitivity. For example, paths
        /// "A","b" and "a","B" are not equal, and names "x" and "X" are not.
        /// </summary>
        private static bool Equals(SplDocument left, SplDocument right)
        {
            if (left is null || right is null)
            {
                return false;
            }

            if (left.Id != right.Id)
            {
                return false;
            }

            if (left.Name != right.Name)
            {
                return false;
            }

            return left.Path.SequenceEqual(right.Path, StringComparer.Ordinal);
        }
    }
}
