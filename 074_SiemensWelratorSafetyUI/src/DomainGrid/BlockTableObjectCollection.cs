/*
 * Holds the BlockTableObject rows for one parent row's children and keeps that list in step with
 * the parent node's child list. Rows for the given nodes are built in the constructor, and further
 * rows are built at a given index from the parent node's Children. Removal takes the child out of
 * the parent node first; only if that succeeds is the row removed, disposed with its children and
 * reported through ObjectRemoved. A one-element CopyTo means moving that row: out, re-added,
 * sorted and put back at its sorted index, with a removed event and then an added event.
 */
namespace Siemens.Welrator.Safety.UI.DomainGrid
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.DomainServices;
    using Siemens.Welrator.Safety.Interface;

    internal class BlockTableObjectCollection : DomainGridObjectCollectionBase<BlockTableObject>, IDomainGridObjectCollectionEvents
    {
        private const bool LOCKUPDATE = true;
        /// <summary>
        /// The context is handed on to every row this collection builds.
        /// </summary>
        private readonly IDomainGridContext m_Context;

        /// <summary>
        /// Null nodes are skipped, and every row gets the given UDT flag.
        /// </summary>
        internal BlockTableObjectCollection(IDomainGridContext context, IEnumerable<IFailsafeBlockListNode> innerCollection, BlockTableObject root, bool isForUdt)
            : base(root)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (innerCollection == null)
            {
                throw new ArgumentNullException("innerCollection");
            }

            this.InnerCollection = new List<BlockTableObject>();
            this.m_Context = context;

            foreach (var node in innerCollection.Where(n => n != null))
            {
                this.InnerCollection.Add(new BlockTableObject(this.m_Context, node, this.Root, isForUdt));
            }
        }
        
        /// <summary>
        /// Unlike the other constructor this one does not skip null nodes, and its rows keep the
        /// UDT flag at false.
        /// </summary>
        internal BlockTableObjectCollection(IDomainGridContext context, IEnumerable<IFailsafeBlockListNode> innerCollection, BlockTableObject root)
            : base(root)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (innerCollection == null)
            {
                throw new ArgumentNullException("innerCollection");
            }

            this.InnerCollection = new List<BlockTableObject>();
            this.m_Context = context;
            foreach (var node in innerCollection)
            {
                this.InnerCollection.Add(new BlockTableObject(this.m_Context, node, this.Root));
            }
        }

        /// <summary>
        /// Only a one-element array does anything: the given index is replaced by that element's
        /// current index and the row is moved. Longer or empty arrays are ignored, and a null array
        /// throws.
        /// </summary>
        protected override void OnCopyTo(IDomainGridObject[] array, int index)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }

            if (array.Length == 1)
            {
                index = ((IDomainGridObjectCollection)this).IndexOf(array[0]);
                this.MoveDomainGridObject(array[0] as BlockTableObject, index);
            }
        }

        /// <summary>
        /// The row is built for the parent node's child at the same index and inserted there. UDT
        /// mode follows whether that node is an IFailsafeUdtList, not the parent row's flag.
        /// </summary>
        protected override IDomainGridObject OnCreateNewItem(int index)
        {
            IFailsafeBlockListNode node = this.Root.WrappedNode.Children[index];
            BlockTableObject nodeObject = null; 
            bool isForUdt = node as IFailsafeUdtList != null;
            if (!isForUdt)
            {
                nodeObject = new BlockTableObject(this.m_Context, node, this.Root);
            }
            else
            {
                nodeObject = new BlockTableObject(this.m_Context, node, this.Root, isForUdt);
            }

            this.InnerCollection.Insert(index,nodeObject);
            return nodeObject;
        }

        protected override void OnDispose()
        {
        }

        /// <summary>
        /// Objects that are not BlockTableObject rows are ignored.
        /// </summary>
        protected override void OnRemove(IDomainGridObject domainGridObject)
        {
            if (domainGridObject is BlockTableObject)
            {
                this.RemoveDomainGridObject((BlockTableObject)domainGridObject);
            }
        }

        /// <summary>
        /// The interface events map onto the private ObjectAdded and ObjectRemoved events.
        /// </summary>
        event DomainGridObjectCollectionEventHandler IDomainGridObjectCollectionEvents.ObjectAddedToCollectionEvent
        {
            add
            {
                this.ObjectAdded += value;
            }

            remove
            {
                this.ObjectAdded -= value;
            }
        }

        event DomainGridObjectCollectionEventHandler IDomainGridObjectCollectionEvents.ObjectRemovedFromCollectionEvent
        {
            add
            {
                this.ObjectRemoved += value;
            }

            remove
            {
                this.ObjectRemoved -= value;
            }
        }

        /// <summary>
        /// Suspend and resume do nothing here either.
        /// </summary>
        void IDomainGridObjectCollectionEvents.ResumeEvents()
        {
        }

        void IDomainGridObjectCollectionEvents.SuspendEvents()
        {
        }

        /// <summary>
        /// Nothing changes if the parent node refuses to remove the child.
        /// </summary>
        private void RemoveDomainGridObject(BlockTableObject domainGridObject)    
        {
            bool removeSucceed =
                this.Root.WrappedNode.RemoveChild(domainGridObject.WrappedNode.CoreObject);

            // The index is taken before base.OnRemove changes the list, so the event reports the
            // row's old position.
            int removeIndex = ((IDomainGridObjectCollection)this).IndexOf(domainGridObject);
            if (removeSucceed)
            {
                base.OnRemove(domainGridObject);
                var disposable =
                    ((IDomainGridObject)domainGridObject).GetChildren("DoNotCreateChilds", null) as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }

                ((IDisposable)domainGridObject).Dispose();

                this.FireObjectRemovedEvent(removeIndex);
            }
        }

        /// <summary>
        /// A null row or a negative index is ignored. Example: rows A, B, C with B renamed to Z: a
        /// removed event at 1, the node is re-added and sorted, GetIndexOfNode gives 2, and the
        /// same row object is inserted at 2 with an added event at 2.
        /// </summary>
        private void MoveDomainGridObject(BlockTableObject domainGridObject, int index)
        {
            if (domainGridObject == null || index < 0)
            {
                return;
            }

            bool removeSucceed = this.Root.WrappedNode.RemoveChild(domainGridObject.WrappedNode.CoreObject);
            if (removeSucceed)
            {
                base.OnRemove(domainGridObject); /* REMOVE OLD OBJECT */
                this.FireObjectRemovedEvent(index); /* FIRE EVENT WITH OLD POSITION*/ 
                // The existing row object is put back, not a new row built for the returned node.
                var dataNode = this.Root.WrappedNode.AddChild(domainGridObject.WrappedNode.CoreObject);
                this.Root.WrappedNode.Sort();
                var targetIndex = this.Root.WrappedNode.GetIndexOfNode(dataNode);
                this.InnerCollection.Insert(targetIndex, domainGridObject);
                
                this.FireObjectAddedEvent(targetIndex);
            }
        }

        private void FireObjectRemovedEvent(int position)
        {
            if (this.ObjectRemoved != null)
            {
                this.ObjectRemoved(this, new DomainGridObjectCollectionEventArgs(position, true));
            }
        }

        private void FireObjectAddedEvent(int position)
        {
            if (this.ObjectAdded != null)
            {
                this.ObjectAdded(this, new DomainGridObjectCollectionEventArgs(position,true));
            }
        }

        private event DomainGridObjectCollectionEventHandler ObjectAdded;

        private event DomainGridObjectCollectionEventHandler ObjectRemoved;

        /// <summary>
        /// Text for debugging, with the parent's id, the number of child rows and how many of their
        /// core objects are deleted.
        /// </summary>
        public override string ToString()
        {
            string parent = "no parent";
            if (this.Root != null)
            {
                parent = this.Root.WrappedNode.CoreObject.Id.ToString();
            }

            int count = 0;
            int deletedCount = 0;

            if (this.InnerCollection != null)
            {
                count = this.InnerCollection.Count;
                deletedCount = this.InnerCollection.Count(t => t.WrappedNode.CoreObject.IsDeleted);
            }

            return string.Format("Id:{0}, Children:{1}, DeletedChildren:{2}", parent, count, deletedCount);

        }
    }
}
