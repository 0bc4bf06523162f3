/*
 * Serves as the base for the rows of the resources grid: it fixes most IDomainGridObject answers
 * to constant defaults (not read-only, no id, no parent, no children, setters ignored) and leaves
 * attribute values, string attributes, states and tooltips to derived rows. It also holds the
 * change event and the shared helpers that turn byte counts into KB, MB or GB, or into byte text,
 * with localized units. Each row keeps its row type and the ResourcesFactory it was created with.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef.ResourcesView;
using Siemens.Welrator.PlcLanguages.Properties;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    internal abstract class ResourcesGridObjectBase : IDomainGridObject, IDomainGridObjectEvents
    {
        internal ResourcesFactory ResourcesFactory { get; set; }
        internal ICoreObject CoreIecplObject { get; set; }
        protected readonly ResourcesConstants.RowTypes m_ResourceType;

        /// <summary>
        /// Values run in order from BlockRow = 1 up to PercentRow = 9 over a long base, the same
        /// type that GetAttributeState returns; inserting a member renumbers every member after it.
        /// </summary>
        protected enum GridAction : long
        {
            none = -1,
            ok = 0,
            BlockRow,
            NormalBackground,
            BlockCategoryRow,
            TextAlignmentRight,
            SetComboBox,
            MemoryExceededRow,
            BlockCategoryCursivRow,
            PercentExceededRow,
            PercentRow
        }
        
        protected DomainGridObjectEventHandler m_ObjectChangedEvent;

        public ResourcesGridObjectBase(ResourcesConstants.RowTypes resourceType, ResourcesFactory factory)
        {
            m_ResourceType = resourceType;

            ResourcesFactory = factory;
        }

        /// <summary>
        /// Rows cannot be deleted or edited through this base: Delete, SetAttribute and the other
        /// setters do nothing.
        /// </summary>
        public void Delete()
        { }

        public long ErrorState
        {
            get { return 0; }
        }

        public Type GetAttributeType(string attributeId)
        {
            return null;
        }

        public abstract string GetStringAttribute(string attributeId);

        public string GetCascadedTooltip(string attributeId)
        {
            return String.Empty;
        }

        public object Id
        {
            get { return null; }
        }

        public bool IsAttributeReadOnly(string attributeId)
        {
            return false;
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Accepts every ColumnId constant plus the "Block" and "Lib" ids; any other id, including
        /// null, is reported as unsupported.
        /// </summary>
        public bool IsAttributeSupported(string attributeId)
        {
            switch (attributeId)
            {
                case ResourcesConstants.ColumnId.Objects:
                case ResourcesConstants.ColumnId.LoadMemory:
                case ResourcesConstants.ColumnId.WorkMemory:
                case ResourcesConstants.ColumnId.CodeWorkMemory:
                case ResourcesConstants.ColumnId.DataWorkMemory:
                case ResourcesConstants.ColumnId.Retentive:
                case ResourcesConstants.ColumnId.SmcWeight:
                case ResourcesConstants.ColumnId.SmcExtWeight:
                case ResourcesConstants.ColumnId.Empty:
                case ResourcesConstants.ColumnId.IO:
                case ResourcesConstants.ColumnId.DI:
                case ResourcesConstants.ColumnId.DO:
                case ResourcesConstants.ColumnId.AI:
                case ResourcesConstants.ColumnId.AO:
                    return true;
                case "Block":
                case "Lib":
                    return true;
            }
            return false;
        }

        public abstract object GetAttribute(string attributeId);

        public bool IsCategory
        {
            get { return false; }
        }

        public bool IsRoot
        {
            get { return false; }
        }

        public bool IsStructureReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Virtual so that derived rows can report a structure; the base answers false here, and
        /// GetChildren returns null.
        /// </summary>
        public virtual bool IsStructured
        {
            get { return false; }
        }

        public IDomainGridObject ParentItem
        {
            get { return null; }
        }

        public void SetAttribute(string attributeId, object value)
        {
        }

        public abstract long GetAttributeState(string attributeId);

        public void SetAttributeState(string attributeId, long state)
        {
        }

        public abstract string GetTooltip(string attributeId);

        public void SetTooltip(string attributeId, string tooltipText)
        {
        }

        public virtual bool IsEmptyRow
        {
            get { return false; }
        }

        public virtual IList GetSupportedAttributeValues(string attributeId)
        {
            return null;
        }

        /// <summary>
        /// Raises ObjectChangedEvent for a single attribute, passing this row and a one-entry
        /// attribute list; a null attribute or a missing subscriber makes the call do nothing.
        /// </summary>
        internal void FireCellChangedEvent(string attribute)
        {
            if (attribute == null)
            {
                return;
            }

            if (m_ObjectChangedEvent == null)
            {
                return;
            }

            var attributeList = new StringCollection();
            attributeList.Add(attribute);
            var domainGridEventArgs = new DomainGridObjectEventArgs(this, attributeList, false);

            m_ObjectChangedEvent(this, domainGridEventArgs);
        }

        ///<summary>
        /// Get child elements of this object
        /// return: items in a collection
        ///</summary>
        /// <param name="policy"> policy in which mode to sort or filter</param>
        /// <param name="domainGridContext"> context of the domain grid containing this object.</param>
        public virtual IDomainGridObjectCollection GetChildren(string policy, IDomainGridObjectCollectionContext domainGridContext)
        {
            return null;
        }

        public virtual void SetStringAttribute(string attributeId, string value)
        { }

        /// <summary>
        /// Adding a handler that is already in the invocation list is ignored, so each handler runs
        /// once per change even if it subscribes twice.
        /// </summary>
        public virtual event DomainGridObjectEventHandler ObjectChangedEvent
        {
            add
            {
                if (m_ObjectChangedEvent == null || Array.IndexOf(m_ObjectChangedEvent.GetInvocationList(), value) < 0)
                {
                    m_ObjectChangedEvent += value;
                }
            }
            remove
            {
                if (m_ObjectChangedEvent != null)
                {
                    m_ObjectChangedEvent -= value;
                }
            }
        }

        public event DomainGridObjectEventHandler ObjectDeletedEvent;

        public void ResumeEvents()
        {
        }

        public void SuspendEvents()
        {
        }

        /// <summary>
        /// Localized unit names read from ResourcesGridResource; GetMemoryString appends KB, MB or
        /// GB and uses NotSpecified for values that are not positive.
        /// </summary>
        protected readonly MultiLanguageString s_MLStrKilobyte = new MultiLanguageString("KB", typeof(ResourcesGridResource));
        protected readonly MultiLanguageString s_MLStrMegabyte = new MultiLanguageString("MB", typeof(ResourcesGridResource));
        protected readonly MultiLanguageString s_MLStrGigabyte = new MultiLanguageString("GB", typeof(ResourcesGridResource));
        protected readonly MultiLanguageString s_MLStrNotSpecified = new MultiLanguageString("NotSpecified", typeof(ResourcesGridResource));

        /// <summary>
        /// Picks a unit by integer division: 1,536 shows as "1 KB", 2,097,152 as "2 MB" and
        /// 3,221,225,472 as "3 GB". From one gigabyte on, only exact multiples get GB, so
        /// 1,610,612,736 falls through to plain byte text.
        /// </summary>
        protected string GetMemoryString(long value)
        {
            if (value <= 0)
            {
                return s_MLStrNotSpecified.ToString();
            }

            string memoryId;
            if (value < ResourcesConstants.s_MegabyteSize)
            {
                value /= ResourcesConstants.s_KilobyteSize;
                memoryId = s_MLStrKilobyte.ToString();
            }
            else if (value < ResourcesConstants.s_GigabyteSize)
            {
                value /= ResourcesConstants.s_MegabyteSize;
                memoryId = s_MLStrMegabyte.ToString();
            }
            else if (((value % ResourcesConstants.s_GigabyteSize) == 0))
            {
                value /= ResourcesConstants.s_GigabyteSize;
                memoryId = s_MLStrGigabyte.ToString();
            }
            else
            {
                // show bytes if it is not possible to get for example 1 KB or 2 MB
                return GetByteRepresentingString(value, false, s_MLStrNotSpecified.ToString());
            }
            return string.Format("{0} {1}", value, memoryId);
        }

        /// <summary>
        /// Returns null unless the core object is valid and connects to business logic; the service
        /// found under the BlockService key is cast directly to IIECPLObject.
        /// </summary>
        internal IIECPLObject TryGetBusinessLogic(ICoreObject coreIecplObject)
        {
            IIECPLObject ilco = null;
            if (coreIecplObject.IsValidObject())
            {
                var blc = coreIecplObject as IBusinessLogicConnector;
                if (blc != null)
                {
                    ilco = (IIECPLObject)blc.GetBusinessLogic("PlcLanguages.BlockLogic.BlockService");
                }
            }

            return ilco;
        }

        /// <summary>
        /// Positive values are formatted through the Bytes resource with the value as argument, and
        /// zero is formatted only when showNullValue is set; negative values, and zero otherwise,
        /// give emptyString.
        /// </summary>
        protected string GetByteRepresentingString(double value, bool showNullValue, string emptyString)
        {
            if (value > 0 || (showNullValue && value.Equals(0)))
            {
                return new MultiLanguageString(ResourcesConstants.s_Bytes, typeof(ResourcesGridResource), value).ToString();
            }
            return emptyString;
        }

        /// <summary>
        /// Follows the same rules as the three-argument overload, but when allBlocksCompiled is
        /// false the value is passed as text with a leading "&gt;", e.g. "&gt;512" instead of 512.
        /// </summary>
        protected string GetByteRepresentingString(double value, bool allBlocksCompiled, bool showNullValue, string emptyString)
        {
            if (value > 0 || (showNullValue && value.Equals(0)))
            {
                object byteValue;
                if (allBlocksCompiled)
                {
                    byteValue = value;
                }
                else
                {
                    byteValue = (">" + value);
                }
                return new MultiLanguageString(ResourcesConstants.s_Bytes, typeof(ResourcesGridResource), byteValue).ToString();
            }
            return emptyString;
        }

        /// <summary>
        /// Gives a plain count without units, formatted with the invariant culture so that it does
        /// not depend on the user's number format; it follows the same zero and negative rules as
        /// the byte helpers.
        /// </summary>
        protected string GetValueRepresentingString(long value, bool showNullValue, string emptyString)
        {
            if (value > 0 || (showNullValue && value.Equals(0)))
            {
                return value.ToString(CultureInfo.InvariantCulture);
            }
            return emptyString;
        }
    }
}
