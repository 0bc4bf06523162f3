using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable
{
	/// <summary>
	/// Represents the base class for all failsafe table nodes.
	/// </summary>
	internal abstract class NodeListBase : IFailsafeBlockListNode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NodeListBase"/> class.
		/// </summary>
		/// <param name="failsafeObjectFactory">The failsafe object factory.</param>
		public NodeListBase(IFailsafeObjectFactory failsafeObjectFactory)
		{
			// Every derived node relies on this factory for folder detection and block wrapping,
			// so it can never be null.
			FailsafeObjectFactory = failsafeObjectFactory ?? throw new System.ArgumentNullException(nameof(failsafeObjectFactory));
		}

		/// <summary>
		/// Initializes the node list.
		/// </summary>
		protected virtual void InitNodeList() { }

		/// <summary>
		/// Removes the child.
		/// </summary>
		/// <param name="coreObjectToRemove">The cross reference region to remove.</param>
		/// <returns>Returns the process result.</returns>
		protected virtual bool RemoveListChild(ICoreObject coreObjectToRemove)
		{
			// The base class removes nothing; derived lists override this to support removal.
			return false;
		}

		/// <summary>
		/// Resets the cached values of this node.
		/// </summary>
		protected virtual void ResetTableCache() { }

		/// <summary>
		/// Gets the compare state of the node list.
		/// </summary>
		protected virtual FailsafeCompareState NodeListCompareState
		{
			// Derived lists override this; the base class always reports Unknown.
			get { return FailsafeCompareState.Unknown; }
		}

		/// <summary>
		/// Gets the parent folder of the node.
		/// </summary>
		protected object ParentFolder { get; set; }

		/// <summary>
		/// Gets or sets the complete list of children.
		/// </summary>
		protected List<IFailsafeBlockListNode> CompleteList { get; set; }

		/// <summary>
		/// Gets or sets the core folder object.
		/// </summary>
		protected ICoreObject FolderCoreObject { get; set; }

		/// <summary>
		/// Gets or sets the current folder.
		/// </summary>
		protected IFolder CurrentFolder { get; set; }

        /// <summary>
        /// Gets the failsafe object factory.
        /// </summary>
        protected IFailsafeObjectFactory FailsafeObjectFactory { get; }


        /// <summary>
        /// Adds a child to the list.
        /// </summary>
        /// <param name="blockToAdd">The block to add.</param>
        /// <returns>Returns block as a list node.</returns>
        public abstract IFailsafeBlockListNode AddChild(ICoreObject blockToAdd);

		/// <summary>
		/// Sorts the children of the node.
		/// </summary>
		public abstract void Sort();

		/// <summary>
		/// Determines whether the node is a folder of the specified failsafe program folder type.
		/// </summary>
		/// <param name="failsafeProgramFolderType">Type of the failsafe program folder.</param>
		/// <returns>Returns true, if the node is a folder of the given type.</returns>
		public abstract bool IsFolderOfType(FailsafeProgramFolderType failsafeProgramFolderType);

		/// <summary>
		/// Determines whether the block is a folder.
		/// </summary>
		/// <param name="block">The block.</param>
		/// <returns>
		///   <c>true</c> if the block is a folder; otherwise, <c>false</c>.
		/// </returns>
		protected bool IsFolder(ICoreObject block)
		{
			// A block counts as a folder exactly when the factory can wrap it as an IFolder.
			return FailsafeObjectFactory.TryCreate(block, out IFolder _);
		}

		/// <summary>
		/// Gets a list with the children.
		/// </summary>
		List<IFailsafeBlockListNode> IFailsafeBlockListNode.ActualChildren
		{
			get
			{
				// Reading ActualChildren runs InitNodeList first, so the list is refreshed;
				// Children alone does not do that.
				InitNodeList();
				return Children;
			}
		}

		/// <summary>
		/// Gets a list with the readonly children.
		/// </summary>
		public List<IFailsafeBlockListNode> Children
		{
			get
			{
				// Returns a fresh copy so that callers cannot change the internal list; this
				// throws if CompleteList has not been set.
				return new List<IFailsafeBlockListNode>(CompleteList);
			}
		}

		/// <summary>
		/// Gets the compare state.
		/// </summary>
		FailsafeCompareState IFailsafeBlockListNode.CompareState
		{
			get
			{
				return NodeListCompareState;
			}
		}

		/// <summary>
		/// Gets the folders core object.
		/// </summary>
		public ICoreObject CoreObject
		{
			get
			{
				return FolderCoreObject;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the block is a IFolder.
		/// Always true, because this is a folder.
		/// </summary>
		bool IFailsafeBlockListNode.IsFolder
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets the parent node.
		/// </summary>
		public IFailsafeBlockListNode Parent
		{
			get
			{
				IFailsafeBlockListNode result = null;

				if (ParentFolder != null)
				{
					// A parent that is not itself a list node gives null rather than an invalid
					// cast.
					result = ParentFolder as IFailsafeBlockListNode;
				}

				return result;
			}
		}

		/// <summary>
		/// Gets or sets the property container.
		/// </summary>
		public IPropertyContainer PropertyContainer { get; set; }

		/// <summary>
		/// Removes the child.
		/// </summary>
		/// <param name="coreObject">The block to remove.</param>
		/// <returns>
		/// Returns the process result.
		/// </returns>
		bool IFailsafeBlockListNode.RemoveChild(ICoreObject coreObject)
		{
			return RemoveListChild(coreObject);
		}

		/// <summary>
		/// Reset the cached values.
		/// </summary>
		/// <param name="propagateToParent">If true, propagates to parent.</param>
		public void ResetCache(bool propagateToParent)
		{
			// Only the root node, the one without a parent, resets the table cache; a child either
			// passes the request up or does nothing.
			if (ParentFolder != null)
			{
				if (propagateToParent)
				{
					if (ParentFolder is IFailsafeBlockListNode item)
					{
						item.ResetCache(true);
					}
				}
			}
			else
			{
				ResetTableCache();
			}
		}

		/// <summary>
		/// Returns the index of a given node.
		/// </summary>
		/// <param name="node">The node to search.</param>
		/// <returns>
		/// Returns the index or -1 if node isnt in this folder.
		/// </returns>
		public virtual int GetIndexOfNode(IFailsafeBlockListNode node)
		{
			return CompleteList.IndexOf(node);
		}

		/// <summary>
		/// Reset the cached values
		/// </summary>
		void IFailsafeBlockListNode.ResetCache()
		{
			this.ResetCache(false);
		}

		/// <summary>
		/// Gets the unique identifier of this node.
		/// </summary>
		public string UniqueID
		{
			get
			{
				// Without a current folder the ID is the empty string, so several such nodes share
				// the same ID.
				if (CurrentFolder != null)
				{
					return CurrentFolder.Id.ToString();
				}

				return string.Empty;
			}
		}
	}
}
