using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.Toolbox
{
    /// <summary>
    /// A list view of the objects one object links through a relation, in link order. A deleted object
    /// keeps its slot (read as null), so the positions of the others stay stable until Reorganize drops
    /// the empty slots.
    /// </summary>
    public abstract class RelationAccess<T> : IEnumerable<T> where T : class, ICoreObject
    {
        protected RelationAccess(ICoreObject source, RelationId relation)
        {
            Source = source ?? throw new ArgumentNullException(nameof(source));
            Relation = relation;
        }

        /// <summary>
        /// The object that holds the relation.
        /// </summary>
        protected ICoreObject Source { get; }

        protected RelationId Relation { get; }

        /// <summary>
        /// The project language of the source's context.
        /// </summary>
        protected CultureInfo CurrentProjectLanguage
        {
            get { return CommentUtilities.CurrentProjectLanguage(Source.Context); }
        }

        public int Count
        {
            get { return Source.GetLinkedObjects(Relation).Count; }
        }

        /// <summary>
        /// The object in the slot; null for a deleted one.
        /// </summary>
        public T this[int index]
        {
            get
            {
                ICoreObject linked = Source.GetLinkedObjects(Relation)[index];
                return linked == null || linked.IsDeleted ? null : linked as T;
            }
        }

        /// <summary>
        /// Appends the object and returns its slot.
        /// </summary>
        public int Add(T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            Source.AddLink(Relation, item);
            return Count - 1;
        }

        /// <summary>
        /// A new multi-line text below the source, not yet in the list.
        /// </summary>
        protected ICoreText CreateCoreText()
        {
            return CommentUtilities.CreateCategorizedCoreText(Source, true);
        }

        /// <summary>
        /// Drops the empty slots; the later objects move up.
        /// </summary>
        protected void Reorganize()
        {
            foreach (ICoreObject linked in Source.GetLinkedObjects(Relation).Cast<ICoreObject>().Where(linked => linked == null || linked.IsDeleted).ToList())
            {
                Source.RemoveLink(Relation, linked);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            int count = Count;
            for (int index = 0; index < count; index++)
            {
                yield return this[index];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
