/*
 * Adds a structure type and a tooltip resource ID to the inheritable tree node. Both constructors
 * attach the new node to its parent's child list through the base constructor. The copy
 * constructor then copies only values set on the source node itself. Unset values stay null, so
 * they are still looked up through the copy's own parents.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
    // Every node in the tree is represented by a structure node

    internal class InternalStructureNode : InternalNode
    {
        public InternalStructureNode(InternalNode parent, LCSStructureTypes type, LcsResourceManager LCSResourceManager)
            : base(parent, LCSResourceManager)
        {
            m_StructureType = type;
        }
        /// <summary>
        /// Chains through the first constructor, so the node is already in the parent's child list
        /// before the null check throws for a missing source.
        /// </summary>
        public InternalStructureNode(InternalNode parent, LCSStructureTypes type, LcsResourceManager LCSResourceManager, InternalStructureNode internalStructureNode) 
            : this(parent, type, LCSResourceManager)
        {
            if (internalStructureNode == null)
            {
                throw new ArgumentNullException(@"internalStructureNode");
            }

            // These properties are never inherited, so their plain getters already give the
            // source's own values.
            this.NameResId = internalStructureNode.NameResId;

            this.SmallIconIndex = internalStructureNode.SmallIconIndex;
            this.BigIconIndex = internalStructureNode.BigIconIndex;
            this.TreeSortString = internalStructureNode.TreeSortString;

            // for initialization this is the local string resource            
            this.ImageResourceID = internalStructureNode.LocalImageResourceID;
            // The Local getters return null when the source has no value of its own, so the copy
            // falls back to its new parent.
            this.StringResourceAssembly = internalStructureNode.LocalStringResourceAssembly;
            this.StringResourceName = internalStructureNode.LocalStringResourceName;
            this.CommandId = internalStructureNode.LocalCommandId;
            this.ArgumentKey = internalStructureNode.LocalArgumentKey;
            this.TreeType = internalStructureNode.LocalTreeType;
            this.ToolTipResId = internalStructureNode.ToolTipResId;
        }

        public LCSStructureTypes StructureType
        {
            get
            {
                return m_StructureType;
            }
        }
        
        // get the tooltip text resource Id from a structure node
        public string ToolTipResId
        {
            get
            {
                return m_ToolTipResId;
            }
            internal set
            {
                m_ToolTipResId = value;
            }
        }
        #region private memebrs
        LCSStructureTypes m_StructureType;
        string m_ToolTipResId;
        #endregion
    }
}
