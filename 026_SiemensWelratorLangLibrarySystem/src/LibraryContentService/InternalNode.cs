using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
    /// <summary>
    /// Tree node whose inheritable string values fall back to the nearest ancestor that has its own
    /// non-null value. Each node holds a reference to its parent and the list of its children.
    /// </summary>
    internal class InternalNode
    {
        public InternalNode()
        {
        }

        /// <summary>
        /// Adding this node to the parent's child list here means a node is linked into the tree as
        /// soon as it is built; a null parent makes it a root.
        /// </summary>
        public InternalNode(InternalNode parent, LcsResourceManager lcsResourceManager)
        {
            m_Parent = parent;
            if (parent != null)
            {
                parent.InternalNodeList.Add(this);
            }
            m_LcsResourceManager = lcsResourceManager;
        }

        /// <summary>
        /// Copies only the local values of the source node, never the inherited ones, so the copy
        /// still inherits from its own new parent.
        /// </summary>
        public InternalNode(InternalNode parent, LcsResourceManager lcsResourceManager, InternalNode internalNode) : this(parent, lcsResourceManager)
        {
            if (internalNode == null)
            {
                throw new ArgumentNullException(@"internalNode");
            }
            m_TreeType = internalNode.m_TreeType;
            m_ImageResourceID = internalNode.m_ImageResourceID;
            // The Local getters are used so that a value the source only inherited does not become
            // fixed on the copy.
            this.StringResourceAssembly = internalNode.LocalStringResourceAssembly;
            this.StringResourceName = internalNode.LocalStringResourceName;
        }

        public InternalNode Parent
        {
            get
            {
                return m_Parent;
            }
        }

        public List<InternalNode> InternalNodeList
        {
            get
            {
                return (m_InternalNodeList);
            }
        }

        public LcsResourceManager LcsResourceManager
        {
            get
            {
                return m_LcsResourceManager;
            }
        }


        // compute all the string values by looking at 
        // all the default values up the tree until we find
        // something other then null

        #region String nodes
        public string TreeType
        {
            get
            {
                if (null != m_TreeType)
                {
                    return m_TreeType;
                }
                // Walks up one level per call until an ancestor has its own value; a root without
                // a value gives null.
                if (null != this.Parent)
                {
                    return this.Parent.TreeType;
                }
                return null;
            }

            set
            {
                // The value is passed through LibraryPool.ShareString before it is stored; setting
                // null clears the local value again, so the node inherits once more.
                this.m_TreeType = LibraryPool.ShareString(value);
            }
        }

        public string LocalTreeType
        {
            get
            {
                return m_TreeType;
            }
        }

        public string StringResourceAssembly
        {
            get
            {
                if (null != m_StringResourceAssembly)
                {
                    return m_StringResourceAssembly;
                }
                if (null != this.Parent)
                {
                    return this.Parent.StringResourceAssembly;
                }
                return null;
            }
            set
            {
                this.m_StringResourceAssembly = LibraryPool.ShareString(value);
            }
        }
        /// <summary>
        /// Returns only this node's own value, without the parent fallback; null means the value is
        /// inherited.
        /// </summary>
        public string LocalStringResourceAssembly
        {
            get
            {
                return m_StringResourceAssembly;
            }

        }

        public string StringResourceName
        {
            get
            {
                if (null != m_StringResourceName)
                {
                    return m_StringResourceName;
                }
                if (null != this.Parent)
                {
                    return this.Parent.StringResourceName;
                }
                return null;
            }
            set
            {
                this.m_StringResourceName = LibraryPool.ShareString(value);
            }
        }

        public string LocalStringResourceName
        {
            get
            {
                return m_StringResourceName;
            }
        }

        public string ImageResourceID
        {
            get
            {
                if (null != m_ImageResourceID)
                {
                    return m_ImageResourceID;
                }
                // Unlike the other inheritable strings, the root falls back to "LIBRARY" rather
                // than null, so ImageResourceID on any node is never null when no value is set
                // anywhere.
                if (null != this.Parent)
                {
                    return this.Parent.ImageResourceID;
                }
                else
                {
                    return "LIBRARY";
                }
            }
            set
            {
                this.m_ImageResourceID = LibraryPool.ShareString(value);
            }
        }

        public string LocalImageResourceID
        {
            get
            {
                return m_ImageResourceID;
            }

        }

        public string NameResId
        {
            get
            {
                return m_NameResId;
            }

            set
            {
                this.m_NameResId = LibraryPool.ShareString(value);
            }
        }

        public string TreeSortString
        {
            get
            {
                return m_TreeSortString;
            }

            // Stored as given, without ShareString.
            set
            {
                this.m_TreeSortString = value;
            }
        }
        #endregion

        #region Image nodes

        // get the small image resource assembly
        // Compose the resource assembly out of the ID to the resx resource index 
        public string SmallImageResourceAssembly
        {
            get
            {
                // Once a node has its own image ID it never looks to its parent. If the ID is
                // missing from ImageResourceDict, or there is no resource manager, the result is
                // null even when an ancestor would resolve.
                if (null != m_ImageResourceID)
                {
                    if ((null != m_LcsResourceManager) && m_LcsResourceManager.ImageResourceDict.ContainsKey(m_ImageResourceID))
                    {
                        return m_LcsResourceManager.ImageResourceDict[m_ImageResourceID].SmallImageListAssemblyName;
                    }
                }
                else if (null != this.Parent)
                {
                    return this.Parent.SmallImageResourceAssembly;
                }
                // The root's "LIBRARY" fallback is not used here, so a tree with no image ID at
                // all yields null.
                return null;
            }
        }

        // get the small image resource name
        // Compose the resource name out of the ID to the resx resource index.
        public string SmallImageResourceName
        {
            get
            {
                if (null != m_ImageResourceID)
                {
                    if ((null != m_LcsResourceManager) && m_LcsResourceManager.ImageResourceDict.ContainsKey(m_ImageResourceID))
                    {
                        return m_LcsResourceManager.ImageResourceDict[m_ImageResourceID].SmallImageListResourceName;
                    }
                }
                else if (null != this.Parent)
                {
                    return this.Parent.SmallImageResourceName;
                }
                return null;
            }
        }

        // get the small image resource index
        // ( the index into the small image array of the containing resource )
        //    Default is 0
        public int SmallIconIndex
        {
            get
            {
                return m_SmallIconIndex;
            }
            set
            {
                m_SmallIconIndex = value;
            }
        }

        // get the large image resource index
        // ( the index into the large image array of the containing resource )
        // Default is 0
        public int BigIconIndex
        {
            get
            {
                return m_BigIconIndex;
            }
            set
            {
                m_BigIconIndex = value;
            }
        }
        // get the large image resource assembly
        // Compose the resource assembly out of the ID to the resx resource index
        public string BigImageResourceAssembly
        {
            get
            {
                if (null != m_ImageResourceID)
                {
                    if ((null != m_LcsResourceManager) && m_LcsResourceManager.ImageResourceDict.ContainsKey(m_ImageResourceID))
                    {
                        return m_LcsResourceManager.ImageResourceDict[m_ImageResourceID].BigImageListAssemblyName;
                    }
                }
                else if (null != this.Parent)
                {
                    return this.Parent.BigImageResourceAssembly;
                }
                return null;
            }
        }

        // get the large image resource name
        // Compose the resource name out of the ID to the resx resource index
        public string BigImageResourceName
        {
            get
            {
                if (null != m_ImageResourceID)
                {
                    if ((null != m_LcsResourceManager) && m_LcsResourceManager.ImageResourceDict.ContainsKey(m_ImageResourceID))
                    {
                        return m_LcsResourceManager.ImageResourceDict[m_ImageResourceID].BigImageListResourceName;
                    }
                }
                else if (null != this.Parent)
                {
                    return this.Parent.BigImageResourceName;
                }
                return null;
            }
        }
        #endregion

        #region Commands nodes
        // get the command ids. They are stored on the node.
        // If a parent node has a command id assigned and a child node
        // has no command id assigned, the parents command id is used.
        public string CommandId
        {
            get
            {
                if (null != m_CommandId)
                {
                    return m_CommandId;
                }
                if (null != this.Parent)
                {
                    return this.Parent.CommandId;
                }
                return null;
            }
            set
            {
                this.m_CommandId = LibraryPool.ShareString(value);
            }
        }

        public string LocalCommandId
        {
            get
            {
                return m_CommandId;
            }
        }

        /// <summary>
        /// If a parent node has a argument key assigned and a child node
        /// has no argument key assigned, the parents argument key is used.
        /// This is completely analogous as for CommandId.
        /// </summary>
        public string ArgumentKey
        {
            get
            {
                if (null != m_ArgumentKey)
                {
                    return m_ArgumentKey;
                }
                if (null != this.Parent)
                {
                    return this.Parent.ArgumentKey;
                }
                return null;
            }
            set
            {
                // Stored as given, without ShareString, unlike CommandId.
                this.m_ArgumentKey = value;
            }
        }

        /// <summary>
        /// Own argument key only; null means it is inherited from an ancestor.
        /// </summary>
        public string LocalArgumentKey
        {
            get
            {
                return m_ArgumentKey;
            }
        }
        #endregion

        #region private member
        readonly InternalNode m_Parent;
        // Inheritable
        string m_TreeType;
        string m_NameResId;
        int m_SmallIconIndex = 0;
        int m_BigIconIndex = 0;
        // Since string attributes may be null, the inheritable string properties have to follow a special scheme:
        // For any of these string properties (example for the string property X having the member variable m_X):
        // Whenever a node has no own value for the member variable m_X then m_X is set to null (initial value of the member variable as well as default value if there is no value in the XML)
        // In this case the value is read from the Parent node recursively (via the Parent property) until we find a node which has a non-null value for its m_X member variable
        string m_TreeSortString;
        // Inheritable
        string m_StringResourceAssembly;
        // Inheritable
        string m_StringResourceName;
        // Inheritable
        string m_ImageResourceID;
        // Inheritable
        string m_CommandId;
        // Inheritable
        string m_ArgumentKey;
        /// <summary>
        /// Shared by reference; every lookup in ImageResourceDict goes through the manager passed
        /// at construction.
        /// </summary>
        readonly LcsResourceManager m_LcsResourceManager;
        /// <summary>
        /// Filled only by child constructors; nothing in this class removes entries.
        /// </summary>
        readonly List<InternalNode> m_InternalNodeList = new List<InternalNode>();
        #endregion

    }
}
