/*
 * Wraps one timer or counter tag as a read-only, flat row of the cross-reference assignment grid.
 * The constructor does all the work: it reads the tag's address, builds the display text from the
 * prefix passed in item data, and fixes the retain flag, so every field is set once and never
 * changes. The grid then queries the row through the explicit interface members, which only answer
 * the Address, Retain, InUse and RetainIndicator ids. The grid's structural members return
 * constants or null, and its setters do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.PLCrossRef.AssignmentView;
using Type = System.Type;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// provides the TC item for cross reference TC assignment view  
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay,nq}")]
    public class TCItem : IDomainGridObject
    {
        #region Constructor
   
        private readonly string m_DisplayAddress;
        /// <summary>
        /// Stays false unless the item data asks for retain symbols, so no retain icon or retain
        /// tooltip appears in that case.
        /// </summary>
        private readonly bool m_IsRetained;
        private readonly IIconManager m_IconManager;

        private readonly ICoreObject m_Tag;

        /// <summary>
        /// Starts with the tag itself as its only entry; the factory hands this list to the
        /// selection provider with the tag.
        /// </summary>
        private readonly List<ICoreObject> m_SharedAddressList;

        /// <summary>
        /// Tag 
        /// </summary>
        public ICoreObject Tag
        { 
            get
            {
                return m_Tag;                
            }
        }

        /// <summary>
        /// displayed addres in the form of I 0.0 or Q 2.0
        /// </summary>
        public string DisplayAddress
        {
            get
            {
                return m_DisplayAddress;
            }
        }

        /// <summary>
        /// Shared address list
        /// </summary>
        public List<ICoreObject> SharedAddressList
        {
            get
            {
                return m_SharedAddressList;
            }        
        }

        internal TCItem(ICoreObject tag, TCCollection.TCItemData itemData)
        {
            m_Tag = tag;
            
            ITagAddress address = tag.GetAttributeSet<ITagAddress>(true);


            m_SharedAddressList = new List<ICoreObject>() { m_Tag };

            // Part7 of the tag address is used as the timer or counter number shown in the grid.
            int byteAddress = address.Part7;

            // The prefix is written directly before the number with no separator; for example,
            // prefix "P" and number 5 give "P5".
            m_DisplayAddress = string.Format("{0}{1}", itemData.AddressPrefix, byteAddress);

            if (itemData.ShowRetainSymbol)
            {
                // Numbers below MaxRetainMemory count as retained; for example, with a limit of
                // 10, numbers 0 to 9 are retained and 10 is not.
                m_IsRetained = byteAddress < itemData.MaxRetainMemory;
            }

            m_IconManager = itemData.IconManager;
        }
        #endregion

        #region Implementation of IDomainGridObject

        long IDomainGridObject.ErrorState
        {
            get
            {
                return 0;
            }
        }

        bool IDomainGridObject.IsReadOnly
        {
            get
            {
                return true;
            }
        }

        bool IDomainGridObject.IsStructured
        {
            get
            {
                return false;
            }
        }

        bool IDomainGridObject.IsStructureReadOnly
        {
            get
            {
                return true;
            }
        }

        bool IDomainGridObject.IsRoot
        {
            get
            {
                return false;
            }
        }

        bool IDomainGridObject.IsCategory
        {
            get
            {
                return false;
            }
        }

        object IDomainGridObject.Id
        {
            get
            {
                return null;
            }
        }

        IDomainGridObject IDomainGridObject.ParentItem
        {
            get
            {
                return null;
            }
        }

        bool IDomainGridObject.IsEmptyRow
        {
            get
            {
                return false;
            }
        }

        void IDomainGridObject.Delete()
        {
        }

        IDomainGridObjectCollection IDomainGridObject.GetChildren(string policy, IDomainGridObjectCollectionContext domainGridContext)
        {
            return null;
        }

        bool IDomainGridObject.IsAttributeSupported(string attributeId)
        {
            // The RetainIndicator id is not listed here, but GetAttribute still answers it.
            if (attributeId == "Address" ||
                attributeId == "Retain" ||
                attributeId == "InUse")
            {
                return true;
            }

            return false;
        }

        bool IDomainGridObject.IsAttributeReadOnly(string attributeId)
        {
            return true;
        }

        void IDomainGridObject.SetAttribute(string attributeId, object value)
        {
        }

        object IDomainGridObject.GetAttribute(string attributeId)
        {
            // An icon is returned only for RetainIndicator on a retained item. Every other case,
            // including a non-retained item, falls through to -1L.
            if (attributeId == "RetainIndicator")
            {
                if (m_IsRetained)
                {
                    return m_IconManager.GetIcon("ICO_PE_RetainIndicator", null);
                }
            }           

            return -1L;
        }

        void IDomainGridObject.SetStringAttribute(string attributeId, string value)
        {
        }

        string IDomainGridObject.GetStringAttribute(string attributeId)
        {
            if (attributeId == "Address")
            {
                return m_DisplayAddress;
            }

            return null;
        }

        void IDomainGridObject.SetAttributeState(string attributeId, long state)
        {
        }

        long IDomainGridObject.GetAttributeState(string attributeId)
        {
            // Retain and InUse report the Enabled and ReadOnly flags combined with a bitwise OR.
            // Every other id, Address included, reports Invalid.
            if (attributeId == "Retain" || attributeId == "InUse")
            {
                return (long)AttributeState.Enabled | (long)AttributeState.ReadOnly;
            }

            return (long)AttributeState.Invalid;
        }

        Type IDomainGridObject.GetAttributeType(string attributeId)
        {
            return null;
        }

        IList IDomainGridObject.GetSupportedAttributeValues(string attributeId)
        {
            return null;
        }

        void IDomainGridObject.SetTooltip(string attributeId, string tooltipText)
        {
        }

        string IDomainGridObject.GetTooltip(string attributeId)
        {
            MultiLanguageString tagNameLabel = new MultiLanguageString("ToolTip.TagNameLabel", typeof(AssignmentGridResource));

            // Builds the shared tooltip text: the display address, a comma, the localized tag-name
            // label and the tag's name, for example "P5, <label> <name>".
            string tooltip = string.Format("{0}, {1} {2}", m_DisplayAddress, tagNameLabel, m_Tag.GetName());

            switch (attributeId)
            {
                case "Address":
                    return tooltip;
                case "Retain":
                    // A non-retained item gets the shared tooltip. A retained item leaves the
                    // switch through break and gets the localized retain text instead.
                    if (!m_IsRetained)
                    {
                        return tooltip;
                    }
                    break;
                case "InUse":
                    return tooltip;
                default:
                    // Ids other than Address, Retain and InUse get no tooltip.
                    return null;
            }

            return new MultiLanguageString("ToolTip.TCRetain", typeof(AssignmentGridResource)).ToString();
        }

        string IDomainGridObject.GetCascadedTooltip(string attributeId)
        {
            return null;
        }

        #endregion
    }
}
