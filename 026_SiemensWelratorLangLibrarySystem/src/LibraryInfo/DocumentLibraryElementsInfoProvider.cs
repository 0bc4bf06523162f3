/*
 * Builds each target's system library elements on the first request and caches them per target,
 * under one lock. The system library is created once, on the first build that passes the library
 * predicate, and shared by all targets. Events from the version handler either rebuild a target's
 * cached list and raise the difference, or drop cached entries. Elements are compared through
 * TargetElement equality, so the same element with a different set of matching versions counts as
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryModel;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryModel;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryInfo
{
    /// <summary>
    /// The elements of the system libraries as a working context sees them: the libraries come
    /// from the system library factory, those of a target are picked by the predicates of the
    /// library predicate factory, and their versions follow the library version handler. The
    /// elements given for a target are kept; when the handler reports a change for the target they
    /// are worked out again and the difference is raised as <see cref="Changed"/> (removed ones
    /// with <see cref="LibraryChangedAction.Delete"/>, added ones with <see cref="LibraryChangedAction.Create"/>).
    /// </summary>
    internal class DocumentLibraryElementsInfoProvider : IDocumentLibraryElementsInfoProvider
    {
        /// <summary>
        /// An element as a target uses it: only the versions the target's predicate matches.
        /// </summary>
        private sealed class TargetElement : ISystemLibraryElementInternal
        {
            /// <summary>
            /// The wrapped element. Equality compares this reference, not a value.
            /// </summary>
            private readonly ISystemLibraryElementInternal m_Element;

            internal TargetElement(ISystemLibraryElementInternal element, IEnumerable<ISystemLibraryVersion> versions)
            {
                m_Element = element;
                // The versions are copied once, so later changes to the passed sequence do not
                // reach this element.
                Versions = versions.ToList();
            }

            public string EntityName => m_Element.EntityName;

            public string Namespace => m_Element.Namespace;

            public LibraryIdentifier LibraryNameIdentifier => m_Element.LibraryNameIdentifier;

            public IEnumerable<ISystemLibraryVersion> Versions { get; }

            public bool IsExternal => m_Element.IsExternal;

            public LibraryElementKind Kind => m_Element.Kind;

            public object BusinessLogic => m_Element.BusinessLogic;

            public override bool Equals(object obj)
            {
                // Update's Except depends on this. If an element's matching versions go from [1.0]
                // to [1.0, 2.0], the old and new wrappers differ, so it is reported once as
                // removed and once as added.
                return obj is TargetElement other && ReferenceEquals(other.m_Element, m_Element) && other.Versions.SequenceEqual(Versions);
            }

            public override int GetHashCode()
            {
                // Hashes only the wrapped element. Equal wrappers always share that element, so
                // this agrees with Equals.
                return m_Element.GetHashCode();
            }
        }

        private readonly ISystemLibraryFactory m_SystemLibraryFactory;
        private readonly LibraryPredicateFactory m_LibraryPredicateFactory;
        private readonly ILibraryVersionHandler m_LibraryVersionHandler;
        /// <summary>
        /// Holds the full list for each target, covering all kinds. An entry is added on the first
        /// request, replaced by Update and removed by OnTargetDeleted.
        /// </summary>
        private readonly Dictionary<ISwTarget, IList<ISystemLibraryElement>> m_ElementsByTarget = new Dictionary<ISwTarget, IList<ISystemLibraryElement>>();
        /// <summary>
        /// Guards m_ElementsByTarget and the lazy creation of m_SystemLibrary.
        /// </summary>
        private readonly object m_SyncLock = new object();
        private ISystemLibrary m_SystemLibrary;

        public event EventHandler<LibraryElementChangeEventArgs> Changed;

        internal DocumentLibraryElementsInfoProvider(ISystemLibraryFactory systemLibraryFactory, LibraryPredicateFactory libraryPredicateFactory, ILibraryVersionHandler libraryVersionHandler)
        {
            m_SystemLibraryFactory = systemLibraryFactory;
            m_LibraryPredicateFactory = libraryPredicateFactory;
            m_LibraryVersionHandler = libraryVersionHandler;
            // A version change and a target reset run the same rebuild and comparison.
            m_LibraryVersionHandler.LibraryVersionChanged += (sender, e) => Update(e.Target);
            m_LibraryVersionHandler.LibraryTargetReset += (sender, e) => Update(e.Target);
            // A deleted target's entries are dropped without raising Changed.
            m_LibraryVersionHandler.LibraryTargetDeleted += OnTargetDeleted;
        }

        public IEnumerable<ISystemLibraryElement> GetSystemLibraryElements(ISwTarget swTarget, LibraryElementKind kind)
        {
            if (swTarget == null)
            {
                throw new ArgumentNullException(nameof(swTarget));
            }
            IList<ISystemLibraryElement> elements;
            lock (m_SyncLock)
            {
                // Update replaces a target's list instead of changing it in place. That is why
                // filtering the taken list outside the lock is sound.
                if (!m_ElementsByTarget.TryGetValue(swTarget, out elements))
                {
                    elements = CreateElements(swTarget);
                    m_ElementsByTarget.Add(swTarget, elements);
                }
            }
            // The cast holds because CreateElements stores only TargetElement instances. Each call
            // returns a new list.
            return elements.Where(element => ((ISystemLibraryElementInternal)element).Kind == kind).ToList();
        }

        public ISystemLibraryElement TryGetSystemLibraryElement(ISwTarget swTarget, LibraryElementKind kind, LibraryIdentifier identifier)
        {
            if (identifier == null)
            {
                throw new ArgumentNullException(nameof(identifier));
            }
            // A null target is rejected inside GetSystemLibraryElements. A null entity name
            // compares as the empty string, and the first match wins.
            return GetSystemLibraryElements(swTarget, kind)
                .FirstOrDefault(element => identifier.Equals(new LibraryIdentifier(element.EntityName ?? string.Empty, element.Namespace)));
        }

        /// <summary>Throws for an element that is not one of the system library's.</summary>
        public T GetBusinessLogic<T>(ISystemLibraryElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }
            if (!(element is ISystemLibraryElementInternal internalElement))
            {
                throw new ArgumentException("The element is not an element of the system library.", nameof(element));
            }
            // An object that does not fit T throws InvalidCastException.
            return (T)internalElement.BusinessLogic;
        }

        /// <summary>
        /// The elements of the libraries the target's library predicate matches, in the versions the
        /// handler's element predicate matches; a library with no known version gives none.
        /// </summary>
        private IList<ISystemLibraryElement> CreateElements(ISwTarget swTarget)
        {
            var elements = new List<ISystemLibraryElement>();
            var libraryPredicate = m_LibraryPredicateFactory.CreateLibraryPredicate(swTarget);
            // A target without a library predicate gets an empty list. The caller still caches it,
            // and a later Update can fill it.
            if (libraryPredicate == null)
            {
                return elements;
            }
            // This runs only under m_SyncLock, so at most one system library is created.
            if (m_SystemLibrary == null)
            {
                m_SystemLibrary = m_SystemLibraryFactory.Create();
            }
            foreach (var library in m_SystemLibrary.Libraries.Where(libraryPredicate.Matches))
            {
                var elementPredicate = m_LibraryVersionHandler.GetElementPredicate(swTarget, library.Name);
                if (elementPredicate == null)
                {
                    // A library the handler gives no element predicate for adds nothing for this
                    // target.
                    continue;
                }
                foreach (var element in library.Elements.OfType<ISystemLibraryElementInternal>())
                {
                    // Versions keep the element's own order, which TargetElement.Equals compares.
                    // An element with no matching version is left out completely.
                    var versions = element.Versions.Where(version => elementPredicate.Matches(element, version)).ToList();
                    if (versions.Count > 0)
                    {
                        elements.Add(new TargetElement(element, versions));
                    }
                }
            }
            return elements;
        }

        /// <summary>A target nothing was given for yet has nothing to compare with, and raises nothing.</summary>
        private void Update(ISwTarget swTarget)
        {
            // A null target is ignored here, whereas the public methods throw.
            if (swTarget == null)
            {
                return;
            }
            IList<ISystemLibraryElement> previous;
            IList<ISystemLibraryElement> current;
            lock (m_SyncLock)
            {
                if (!m_ElementsByTarget.TryGetValue(swTarget, out previous))
                {
                    // A target nobody has asked for has no cache entry, so nothing is built for
                    // it. The next request builds it fresh.
                    return;
                }
                // The rebuild and the swap happen under the lock, so a concurrent request gets
                // either the whole old list or the whole new one.
                current = CreateElements(swTarget);
                m_ElementsByTarget[swTarget] = current;
            }
            // The difference and the events are produced after the lock is released. For previous
            // {A, B} and current {B, C}, Delete is raised with [A] and then Create with [C].
            var removed = previous.Except(current).ToList();
            var added = current.Except(previous).ToList();
            if (removed.Count > 0)
            {
                Changed?.Invoke(this, new LibraryElementChangeEventArgs(swTarget, LibraryChangedAction.Delete, null, removed));
            }
            if (added.Count > 0)
            {
                Changed?.Invoke(this, new LibraryElementChangeEventArgs(swTarget, LibraryChangedAction.Create, added, null));
            }
        }

        private void OnTargetDeleted(object sender, LibraryTargetDeletedEventArgs e)
        {
            lock (m_SyncLock)
            {
                // Keys are matched by Id rather than by instance, so every cached target with that
                // Id is removed. The ToList avoids changing the dictionary while it is being
                // enumerated.
                foreach (var target in m_ElementsByTarget.Keys.Where(target => Equals(target.Id, e.TargetId)).ToList())
                {
                    m_ElementsByTarget.Remove(target);
                }
            }
        }
    }
}
